using System;
using System.Collections.Generic;
using System.IO;
using Billing;
using Core.Model;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using Xunit;

public class StoreTests
{
    private class AnswerRecorder : IPaymentHandler
    {
        public readonly List<string> answers = new List<string>();

        public void OnPaymentSuccess(Package package)
        {
            answers.Add("paid " + package.Id);
        }

        public void OnPaymentFailed(Package package)
        {
            answers.Add("not paid " + package.Id);
        }
    }

    public StoreTests()
    {
        EngineLoop.Reset();
        Application.SetDataFolder(Path.Combine(Path.GetTempPath(), "store-" + Guid.NewGuid().ToString("N")));
    }

    private static FluxPaymentManager StartPayments(AnswerRecorder recorder)
    {
        ConnectionManager.Instance.enabled = true;
        AssetBundleManager.Instance.SetSourceTypes(ServerSourceAddress.Rel, XmlSourceType.Bundle, "");
        FluxPaymentManager payments = SingletonComponent<FluxPaymentManager>.Instance;
        payments.paymentHandler = recorder;
        Assert.True(EngineLoop.RunUntil(() => DataManager.Instance.IsReady() && payments.IsReady(), 50));
        return payments;
    }

    [Fact]
    public void APurchaseIsAnsweredNotPaidAndCountsNothing()
    {
        AnswerRecorder recorder = new AnswerRecorder();
        FluxPaymentManager payments = StartPayments(recorder);

        Assert.Equal(2, payments.GetPackages(PaymentPackageType.CoinPack).Count);
        Assert.True(payments.Purchase("coin_small"));

        Assert.Equal(new List<string> { "not paid coin_small" }, recorder.answers);
        Assert.Equal(0, DataManager.Instance.GetFluxData<FluxCommonData>("Common").TotalPayment);
    }

    [Fact]
    public void OnlyThePurchaseATestSetsIsPaid()
    {
        AnswerRecorder recorder = new AnswerRecorder();
        FluxPaymentManager payments = StartPayments(recorder);

        AppStore.AnswerNextPurchasePaid();
        payments.Purchase("gem_large");
        payments.Purchase("gem_large");

        Assert.Equal(new List<string> { "paid gem_large", "not paid gem_large" }, recorder.answers);
        Assert.Equal(1, DataManager.Instance.GetFluxData<FluxCommonData>("Common").TotalPayment);
    }

    [Fact]
    public void AnUnknownPackageIsRefused()
    {
        AnswerRecorder recorder = new AnswerRecorder();
        FluxPaymentManager payments = StartPayments(recorder);

        Assert.False(payments.Purchase("no_such_pack"));
        Assert.Empty(recorder.answers);
    }
}
