// Stand-in for Amazon.CognitoIdentity.CognitoAWSCredentials (the Cognito sign-in service): hands the real AWS SDK local credentials.
using System;
using Amazon;
using Amazon.Runtime;

namespace Amazon.CognitoIdentity
{
    public class CognitoAWSCredentials : AWSCredentials
    {
        /// <summary>
        /// The device's AWS settings, where none are given: storage goes to the tracking service's stand-in
        /// (APP4_WEBSERVICE_URL + "s3", path style), never to AWS, and an empty listing is an empty list.
        /// </summary>
        static CognitoAWSCredentials()
        {
            var service = Environment.GetEnvironmentVariable("APP4_WEBSERVICE_URL");
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3")))
                Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", (string.IsNullOrEmpty(service) ? "http://127.0.0.1:5080" : service.TrimEnd('/')) + "/s3");
            Environment.SetEnvironmentVariable("AWS_EC2_METADATA_DISABLED", "true");
            AWSConfigs.InitializeCollections = true;
        }

        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { }

        public override ImmutableCredentials GetCredentials() => new ImmutableCredentials("local", "local", null);
    }
}
