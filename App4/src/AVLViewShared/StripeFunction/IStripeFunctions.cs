/*
 * Abstraction for turning a payment card into a token string asynchronously.
 */
using App4.AVLViewShared.Model;
using System.Threading.Tasks;


namespace App4.AVLViewShared.StripeFunction
{
   public interface IStripeFunctions
    {
        Task<string> getToken(Card stripecard);
    }
    
}
