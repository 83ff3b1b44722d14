// Stand-in for the Java billing library com.almeno.billing.BillingLib: there is no app store, so every purchase is
// answered unpaid through the Android callback manager; only a test's own call (AnswerNextPurchase) may set another answer.
namespace UnityEngine
{
    /// <summary>
    /// com.almeno.billing.BillingLib without an app store: a purchase is answered at once, as the Java side answers,
    /// with a message "BuyProduct:&lt;answer&gt;" to the game's callback manager object.
    /// </summary>
    public sealed class JavaBillingLib
    {
        /// <summary>The answer of a purchase that nobody paid.</summary>
        public const string Unpaid = "FAILED";

        static string s_nextAnswer;

        /// <summary>
        /// For tests: the next purchase (only that one) is answered with this code, e.g. "SUCCESS".
        /// </summary>
        public static void AnswerNextPurchase(string code)
        {
            s_nextAnswer = code;
        }

        public static void BuyProduct(string productId)
        {
            string answer = s_nextAnswer ?? Unpaid;
            s_nextAnswer = null;
            GameObject manager = GameObject.Find("_Android_Callback_Manager");
            if (manager != null)
            {
                manager.SendMessage("OnCallback", "BuyProduct:" + answer);
            }
        }
    }
}
