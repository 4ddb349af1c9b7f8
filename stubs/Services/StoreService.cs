// Stand-in for the app store's billing service: not the store. It answers every purchase unpaid;
// only a test's own call to MarkBought makes a product count as bought.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StoreService {
    private static HashSet<string> bought = new HashSet<string>();
    public static float answerTime = 1.5f;

    /// <summary>For tests only: the account owns the product from now on.</summary>
    public static void MarkBought(string _productId) { bought.Add(_productId); }

    public static void Reset() { bought.Clear(); }

    /// <summary>Asks the store to buy a product; _answer gets whether it is paid, after answerTime.</summary>
    public static void Purchase(string _productId, MonoBehaviour _caller, Action<bool> _answer) {
        Engine.Report("store: purchase of " + _productId + " asked");
        _caller.StartCoroutine(Answer(_productId, _answer));
    }

    private static System.Collections.IEnumerator Answer(string _productId, Action<bool> _answer) {
        yield return new WaitForSeconds(answerTime);
        bool paid = bought.Contains(_productId);
        Engine.Report("store: " + _productId + (paid ? " paid" : " not paid"));
        _answer(paid);
    }
}
