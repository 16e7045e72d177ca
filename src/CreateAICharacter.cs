/*
 * Rolls a randomized behaviour profile onto this object's Player when the task starts. Each of
 * seven weights is multiplied by a random factor from its own range. The seven results are
 * normalized into probabilities stored on the player, and SelectAction reads them later to pick an
 * action. Seven search rounds are also rolled onto the player, where CheckPursuer and SelectAction
 * use them as radii. DoExecute is empty, so all the work happens in OnStart.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
using BehaviorDesigner.Runtime;

/// <summary>
/// Only the player fields it writes in OnStart have any effect outside this class.
/// </summary>
public class CreateAICharacter : BoolDecorator
{
    [HideInInspector]
    public float around;
    Player player;
    /// <summary>
    /// Base weights, one for each of the seven actions, in the same order as the Prob fields on the
    /// player.
    /// </summary>
    public int resurgerWeight, eatFlashWeight, openBoxWeight, eatPowerWeight, StrollWeight, PursureSrollWeight, LamsterStrollWeight;
    /// <summary>
    /// Each Mix/Max pair bounds the random factor for the weight of the same name.
    /// </summary>
    public int resurgerRangeMix, resurgerRangeMax, eatFlashRangeMix, eatFlashRangeMax, openBoxRangeMix, openBoxRangeMax, eatPowerRangeMix,
eatPowerRangeMax, StrollWeightRangeMix, StrollWeightRangeMax, PursureSrollRangeMix, PursureSrollRangeMax, LamsterStrollRangeMix, LamsterStrollRangeMax;
    /// <summary>
    /// These fields hold the randomized weights from OnStart and are only used to compute the
    /// probabilities.
    /// </summary>
    [HideInInspector]
    public float resurgerWeightFinal, eatFlashWeightFinal, openBoxWeightFinal, eatPowerWeightFinal, StrollWeightFinal, PursureSrollWeightFinal, LamsterStrollWeightFinal;
    /// <summary>
    /// Each Min/Max pair bounds the value rolled for the player round field of the matching name.
    /// </summary>
    public int resurgerRoundMin, resurgerRoundMax, LamsterFleeRoundMin, LamsterFleeRoundMax, PursuerStrollRoundMin, PursuerStrollRoundMax,
        StrollRoundMin, StrollRoundMax, eatFlashRoundMin, eatFlashRoundMax, openBoxRoundMin, openBoxRoundMax, eatPowerRoundMin, eatPowerRoundMax;

    public override void OnStart()
    {
        base.OnStart();
        player = GetComponent<Player>();
        // If no Player is attached, nothing is rolled and the player fields keep whatever values
        // they already had.
        if (player != null)
        {
            // Random.Range with int arguments returns a value from min up to max minus one, or min
            // when the two are equal. For example, weight 5 with range 1 to 4 gives 5, 10 or 15.
            resurgerWeightFinal = resurgerWeight * UnityEngine.Random.Range(resurgerRangeMix, resurgerRangeMax);
            eatFlashWeightFinal = eatFlashWeight * UnityEngine.Random.Range(eatFlashRangeMix, eatFlashRangeMax);
            openBoxWeightFinal = openBoxWeight * UnityEngine.Random.Range(openBoxRangeMix, openBoxRangeMax);
            eatPowerWeightFinal = eatPowerWeight * UnityEngine.Random.Range(eatPowerRangeMix, eatPowerRangeMax);
            StrollWeightFinal = StrollWeight * UnityEngine.Random.Range(StrollWeightRangeMix, StrollWeightRangeMax);
            PursureSrollWeightFinal = PursureSrollWeight * UnityEngine.Random.Range(PursureSrollRangeMix, PursureSrollRangeMax);
            LamsterStrollWeightFinal = LamsterStrollWeight * UnityEngine.Random.Range(LamsterStrollRangeMix, LamsterStrollRangeMax);


            // Each final weight is divided by the sum of all seven, so the probabilities add up to
            // 1. For example, finals 10,0,0,0,30,0,10 give 0.2,0,0,0,0.6,0,0.2. If every final is
            // 0, the result is 0/0, which is NaN.
            player.resurgerProb = resurgerWeightFinal / (resurgerWeightFinal + eatFlashWeightFinal + openBoxWeightFinal + eatPowerWeightFinal + StrollWeightFinal + PursureSrollWeightFinal + LamsterStrollWeightFinal);
            player.eatFlashProb = eatFlashWeightFinal / (resurgerWeightFinal + eatFlashWeightFinal + openBoxWeightFinal + eatPowerWeightFinal + StrollWeightFinal + PursureSrollWeightFinal + LamsterStrollWeightFinal);
            player.openBoxProb = openBoxWeightFinal / (resurgerWeightFinal + eatFlashWeightFinal + openBoxWeightFinal + eatPowerWeightFinal + StrollWeightFinal + PursureSrollWeightFinal + LamsterStrollWeightFinal);
            player.eatPowerProb = eatPowerWeightFinal / (resurgerWeightFinal + eatFlashWeightFinal + openBoxWeightFinal + eatPowerWeightFinal + StrollWeightFinal + PursureSrollWeightFinal + LamsterStrollWeightFinal);
            player.StrollProb = StrollWeightFinal / (resurgerWeightFinal + eatFlashWeightFinal + openBoxWeightFinal + eatPowerWeightFinal + StrollWeightFinal + PursureSrollWeightFinal + LamsterStrollWeightFinal);
            player.PursureSrollProb = PursureSrollWeightFinal / (resurgerWeightFinal + eatFlashWeightFinal + openBoxWeightFinal + eatPowerWeightFinal + StrollWeightFinal + PursureSrollWeightFinal + LamsterStrollWeightFinal);
            player.LamsterStrollProb = LamsterStrollWeightFinal / (resurgerWeightFinal + eatFlashWeightFinal + openBoxWeightFinal + eatPowerWeightFinal + StrollWeightFinal + PursureSrollWeightFinal + LamsterStrollWeightFinal);

            // Rounds are also int Range calls, so the Max value itself is never rolled.
            player.resurgerRound = UnityEngine.Random.Range(resurgerRoundMin, resurgerRoundMax);
            player.LamsterFleeRound = UnityEngine.Random.Range(LamsterFleeRoundMin, LamsterFleeRoundMax);
            player.PursuerStrollRound = UnityEngine.Random.Range(PursuerStrollRoundMin, PursuerStrollRoundMax);
            player.StrollRound = UnityEngine.Random.Range(StrollRoundMin, StrollRoundMax);
            player.eatFlashRound = UnityEngine.Random.Range(eatFlashRoundMin, eatFlashRoundMax);
            player.openBoxRound = UnityEngine.Random.Range(openBoxRoundMin, openBoxRoundMax);
            player.eatPowerRound = UnityEngine.Random.Range(eatPowerRoundMin, eatPowerRoundMax);
        }
    }

    public override void DoExecute()
    {

    }

}
