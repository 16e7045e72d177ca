/*
 * Chooses one of seven actions at random, weighted by the probabilities that CreateAICharacter
 * stored on the player, and returns it as a switch value from 0 to 6. OnStart copies the
 * probabilities and builds integer intervals with allocProp. Each DoExecute rebuilds the
 * intervals, draws a number and maps it to an action. Value 4, stroll, is the fallback when a box
 * or power target is missing or the player is downed.
 */
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;
using Peekaboo;
using BehaviorDesigner.Runtime;

public class SelectAction : SwitchDecorator
{

    Player player;
    float resurgerProb;
    float eatFlashProb;
    float openBoxProb;
    float eatPowerProb;
    float strollProb;
    float pursuerStrollProb;
    float lamsterStorllProb;

    /// <summary>
    /// Upper end of the last interval, used as the top of the random draw.
    /// </summary>
    int maxProbability;

    int resurgerProbMix;
    int resurgerProbMax;
    int eatFlashProbMix;
    int eatFlashProbMax;
    int openBoxProbMix;
    int openBoxProbMax;
    int eatPowerProbMix;
    int eatPowerProbMax;
    int storllProbMix;
    int storllProbMax;
    int pursuerStrollProbMix;
    int pursuerStrollProbMax;
    int lamsterStorllProbMix;
    int lamsterStorllProbMax;

    /// <summary>
    /// Saved resurger probability, restored whenever a resurgence target exists again.
    /// </summary>
    float resurgerProbTmp;

    /// <summary>
    /// Lays out consecutive intervals (Mix, Max] of width prob × 1000, truncated to whole numbers.
    /// For example, resurger 0.25 and eatFlash 0.5 give (0,250] and (250,750]. Truncation can make
    /// the total fall slightly short of 1000.
    /// </summary>
    void allocProp()
    {
        int start = 0;

        resurgerProbMix = start;
        start += (int)(resurgerProb * 1000);
        resurgerProbMax = start;

        eatFlashProbMix = start;
        start += (int)(eatFlashProb * 1000);
        eatFlashProbMax = start;

        openBoxProbMix = start;
        start += (int)(openBoxProb * 1000);
        openBoxProbMax = start;

        eatPowerProbMix = start;
        start += (int)(eatPowerProb * 1000);
        eatPowerProbMax = start;

        storllProbMix = start;
        start += (int)(strollProb * 1000);
        storllProbMax = start;

        pursuerStrollProbMix = start;
        start += (int)(pursuerStrollProb * 1000);
        pursuerStrollProbMax = start;

        lamsterStorllProbMix = start;
        start += (int)(lamsterStorllProb * 1000);
        lamsterStorllProbMax = start;

        maxProbability = start;
    }
    public override void OnStart()
    {
        base.OnStart();
        player = GetComponent<Player>();

        eatFlashProb = player.eatFlashProb;
        resurgerProb = player.resurgerProb;
        openBoxProb = player.openBoxProb;
        eatPowerProb = player.eatPowerProb;
        strollProb = player.StrollProb;
        pursuerStrollProb = player.PursureSrollProb;
        lamsterStorllProb = player.LamsterStrollProb;

        resurgerProbTmp = resurgerProb;
        allocProp();
    }

    public override void DoExecute()
    {
        // Without a resurgence target the resurger interval collapses to zero width, so it can
        // never be drawn. The other intervals shift down.
        if (player != null && FindTargerManager.findResurgenceTarger(player) == null)
        {
            resurgerProb = 0;
            allocProp();
        }
        else
        {
            resurgerProb = resurgerProbTmp;
            allocProp();
        }

        // An int Range with max + 1 yields 1 to maxProbability inclusive. If no interval matches
        // the draw, value is left unchanged.
        int p = UnityEngine.Random.Range(1, maxProbability + 1);

        // The lower bound is exclusive, so a zero-width interval never matches.
        if (resurgerProbMix < p && resurgerProbMax >= p)
        {
            value = 0;
        }
        else if (eatFlashProbMix < p && eatFlashProbMax >= p)
        {
            value = 1;
        }
        else if (openBoxProbMix < p && openBoxProbMax >= p)
        {
            value = 2;
            // Falls back to stroll when no prop box lies within openBoxRound.
            if (player != null && FindTargerManager.findNearPropBox(player, player.openBoxRound) == null)
            {
                value = 4;
            }
        }
        else if (eatPowerProbMix < p && eatPowerProbMax >= p)
        {
            value = 3;
            // Falls back to stroll when no power lies within eatPowerRound.
            if (player != null && FindTargerManager.findpower(player, player.eatPowerRound) == null)
            {
                value = 4;
            }
        }
        else if (storllProbMix < p && storllProbMax >= p)
        {
            value = 4;
        }
        else if (pursuerStrollProbMix < p && pursuerStrollProbMax >= p)
        {
            value = 5;
        }
        else if (lamsterStorllProbMix < p && lamsterStorllProbMax >= p)
        {
            value = 6;
        }

        // A downed player always gets 4, overriding the draw.
        if (player != null && player.isDownZero)
        {
            value = 4;
        }
    }
}
