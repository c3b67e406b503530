// Stand-in for the in-app billing plug-in: every purchase request is reported and answered unpaid,
// unless a test has called AnswerPaidForTest(true).
using System;
using UnityEngine;

namespace Billing
{
    public static class InAppStore
    {
        static bool answerPaid;

        public static void AnswerPaidForTest(bool paid)
        {
            answerPaid = paid;
        }

        public static void Purchase(string productId, Action<bool> onResult)
        {
            EngineHost.Report("store: purchase " + productId + (answerPaid ? " paid" : " unpaid"));
            onResult(answerPaid);
        }
    }
}
