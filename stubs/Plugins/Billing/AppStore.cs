// Stand-in for the app store's billing service (Google Play Billing, App Store in-app purchases): no store can be
// reached here, so every purchase is answered "not paid". Only a test's own call to AnswerNextPurchasePaid makes the
// next single purchase answer "paid"; nothing else (no start, setting or file) can.
using System;
using UnityEngine;

namespace Billing
{
    public enum PurchaseAnswer
    {
        NotPaid,
        Paid
    }

    public static class AppStore
    {
        static bool nextPurchasePaid;

        public static void AnswerNextPurchasePaid()
        {
            nextPurchasePaid = true;
        }

        public static void RequestPurchase(string productId, Action<PurchaseAnswer> answer)
        {
            PurchaseAnswer result = nextPurchasePaid ? PurchaseAnswer.Paid : PurchaseAnswer.NotPaid;
            nextPurchasePaid = false;
            Debug.Log("Store purchase " + productId + ": " + result);
            answer(result);
        }
    }
}
