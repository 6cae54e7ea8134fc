using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Reports purchases to the install-attribution service. No attribution SDK is part of the game,
/// so the report is logged only.
/// </summary>
public static class TenjinController
{
    public static void ReportIAP(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, Product product)
    {
        Debug.Log(string.Format("[Tenjin] IAP {0} x{1} {2} {3} ({4})", productId, quantity, unitPrice, currencyCode, transactionId));
    }
}
