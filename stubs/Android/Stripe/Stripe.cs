// Stand-in for the Xamarin Stripe component: no card network here; a token is a local id that no payment accepts.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Stripe
{
    public class Card
    {
        public string Name { get; set; }
        public string Number { get; set; }
        public string CVC { get; set; }
        public int ExpiryMonth { get; set; }
        public int ExpiryYear { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressCity { get; set; }
        public string AddressState { get; set; }
        public string AddressZip { get; set; }
        public string AddressCountry { get; set; }
    }

    public class Token
    {
        public string Id { get; set; }
    }

    public static class StripeClient
    {
        public static string DefaultPublishableKey { get; set; }

        public static Task<Token> CreateToken(Card card, CancellationToken? token) =>
            Task.FromResult(new Token { Id = "tok_" + Guid.NewGuid().ToString("N") });
    }
}
