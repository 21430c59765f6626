/*
 * Turns the app's Card model into a Stripe.Card and asks the Stripe client library to create a
 * token from it. getToken returns only the token id, and getTokenObject returns the whole token.
 * Both methods map the same fields, so a mapping change has to be made in both. Any failure,
 * including expiry text that is not a whole number, gives an empty string or null instead of an
 * exception.
 */
using App4.AVLViewShared.Model;

using Stripe;
using System.Threading.Tasks;
namespace App4.AVLViewShared.StripeFunction
{
    public class StripeFunctions : IStripeFunctions
    {
        public async Task<string> getToken(App4.AVLViewShared.Model.Card stripecard)
        {
            try
            {
                Stripe.Card cardToken = new Stripe.Card
                {
                    AddressCity = stripecard.addressCity,
                    AddressCountry = stripecard.addressCountry,
                    AddressLine1 = stripecard.addressLine1,
                    AddressZip = stripecard.addressZip,
                    AddressState = stripecard.addressState,
                    Name = stripecard.name,
                    CVC = stripecard.cvcCheck,
                    ExpiryMonth = System.Convert.ToInt32(stripecard.expMonth),
                    ExpiryYear = System.Convert.ToInt32(stripecard.expYear),
                    Number = stripecard.number
                };

                Stripe.Token stripetoken = await StripeClient.CreateToken(cardToken, null);
                return stripetoken.Id;
            }
            catch(System.Exception)
            {
                // An empty string is the only failure signal and carries no error detail, so
                // callers must check for it before using the id.
                return "";
            }
        }

        public async Task<Stripe.Token> getTokenObject(App4.AVLViewShared.Model.Card stripecard)
        {
            try
            {
                Stripe.Card cardToken = new Stripe.Card
                {
                    AddressCity = stripecard.addressCity,
                    AddressCountry = stripecard.addressCountry,
                    AddressLine1 = stripecard.addressLine1,
                    AddressZip = stripecard.addressZip,
                    AddressState = stripecard.addressState,
                    Name = stripecard.name,
                    CVC = stripecard.cvcCheck,
                    ExpiryMonth = System.Convert.ToInt32(stripecard.expMonth),
                    ExpiryYear = System.Convert.ToInt32(stripecard.expYear),
                    Number = stripecard.number
                };

                Stripe.Token stripetoken = await StripeClient.CreateToken(cardToken, null);
                return stripetoken;
            }
            catch (System.Exception)
            {
                // null signals failure here, matching the empty string from getToken; callers must
                // check for it before reading the token.
                return null;
            }
        }
    }
}
