/*
 * Animates the match entry fee. Both players' counters count down to zero with particles, then a
 * sum counter counts up to their total. Init must run before RunDeduction to set the values. The
 * UI hides itself through its animator when NotificationCenter raises GameReady, and listens only
 * while enabled.
 */
using System.Collections;
using UnityEngine;

public class CoinDeductionUI : MonoBehaviour
{
    [SerializeField] private CounterController player1FeeCounter;
    [SerializeField] private CounterController player2FeeCounter;
    [SerializeField] private CounterController feeSumCounter;

    [SerializeField] private ParticleSystem player1Particle;
    [SerializeField] private ParticleSystem player2Particle;

    [SerializeField] private GameObject particleAttractor;

    [SerializeField] private Animator deductionUIAnimator;
    [SerializeField] private Animator sumAnimator;

    private int player1FeeValue;
    private int player2FeeValue;
    private int sumFeeValue;

    private Coroutine deductionCoroutine;

    [SerializeField]
    [Range(0.1f, 5f)]
    private float deductionTime = 1f;

    private void OnEnable()
    {
        NotificationCenter.Instance.GameReady += HideDeductionUI;
    }

    private void OnDisable()
    {
        NotificationCenter.Instance.GameReady -= HideDeductionUI;
    }

    public void Init(int player1FeeValue, int player2FeeValue)
    {
        this.player1FeeValue = player1FeeValue;
        this.player2FeeValue = player2FeeValue;
        // Fees of 100 and 150 give a sum of 250, the sum counter's final value.
        this.sumFeeValue = this.player1FeeValue + this.player2FeeValue;

        player1FeeCounter.SetCounterValue(this.player1FeeValue, SimpleUI.NumberFormat.metricPrefix);
        player2FeeCounter.SetCounterValue(this.player2FeeValue, SimpleUI.NumberFormat.metricPrefix);
        // The sum starts at 0 and only fills after the players' counters have emptied.
        feeSumCounter.SetCounterValue(0, SimpleUI.NumberFormat.metricPrefix);
    }

    public void RunDeduction()
    {
        // Restarting stops a running sequence so two sequences never drive the counters at once.
        if (deductionCoroutine != null)
        {
            StopCoroutine(deductionCoroutine);
            deductionCoroutine = null;
        }

        deductionCoroutine = StartCoroutine(DeductionCoroutine());
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    private void RunPlayersFeeDeduction()
    {
        // Both fee counters share one duration so they reach zero together.
        player1FeeCounter.SetDeductionTime(deductionTime);
        player1FeeCounter.StartDeduction(this.player1FeeValue, 0);
        player1Particle.Play();

        player2FeeCounter.SetDeductionTime(deductionTime);
        player2FeeCounter.StartDeduction(this.player2FeeValue, 0);
        player2Particle.Play();
    }

    private IEnumerator DeductionCoroutine()
    {
        RunPlayersFeeDeduction();
        AudioMgr.instance.PlayCoinsMatchMaking();

        // Waiting one deductionTime lets the players' counts finish before the sum starts rising.
        yield return new WaitForSeconds(deductionTime);

        feeSumCounter.SetDeductionTime(deductionTime);
        feeSumCounter.StartDeduction(0, sumFeeValue);
    }

    private void HideDeductionUI()
    {
        deductionUIAnimator.SetTrigger("Hide");
    }
}
