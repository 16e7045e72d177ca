/*
 * Process-wide registry of the players in a match, keyed by photon player ID and created lazily by
 * getInstance. AddPlayer ignores duplicate IDs, and only in team mode does it also file the player
 * into the lamster or pursuer dictionary, which CheckPlayersHP uses to detect a wiped-out side.
 * Lookups work by photon ID, by the local PhotonNetwork player, or by scanning for a player-info
 * id. Clear is the only method that removes entries.
 */
using UnityEngine;
using System.Collections.Generic;
using Peekaboo;

public class PlayerManager
{
    private static PlayerManager playerManager;
    private Team selfTeam;
    private int photonId;
    private Dictionary<int, Player> players = new Dictionary<int, Player>();
    private Dictionary<int, Player> players_lamster = new Dictionary<int, Player>();
    private Dictionary<int, Player> players_pursuer = new Dictionary<int, Player>();

    public static PlayerManager getInstance()
    {
        if (playerManager == null)
        {
            playerManager = new PlayerManager();
        }
        return playerManager;
    }

    public void AddPlayer(Player player, Faction faction)
    {
        // A repeated photon ID makes the whole call do nothing, so a player's faction entry cannot
        // be changed by adding it again.
        if (!players.ContainsKey(player.getPhotonPlayerId()))
        {
            players.Add(player.getPhotonPlayerId(), player);
            // Outside team mode the faction dictionaries stay empty.
            if (GamePlayData.GetInstance().GetGameMode() == GameMode.team)
            {
                switch (faction)
                {
                    case Faction.lamster:
                        players_lamster.Add(player.getPhotonPlayerId(), player);
                        break;

                    case Faction.pursuer:
                        players_pursuer.Add(player.getPhotonPlayerId(), player);
                        break;

                    default:
                        break;
                }
            }
        }
    }

    public void Clear()
    {
        players.Clear();
        players_lamster.Clear();
        players_pursuer.Clear();
    }

    public Team SetGetSelfTeam
    {
        get { return selfTeam; }
        set { selfTeam = value; }
    }

    /// <summary>
    /// Set from outside; GetSelfPlayer does not use it and instead reads PhotonNetwork.player.ID.
    /// </summary>
    public int GetSelfPhotonID
    {
        get { return photonId; }
        set { photonId = value; }
    }

    public Player GetPlayerForPhotonId(int photonId)
    {
        if (players.ContainsKey(photonId))
        {
            return players[photonId];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns a new dictionary without null entries, so callers can change it without touching the
    /// registry; the faction getters below return the live dictionaries.
    /// </summary>
    public Dictionary<int, Player> getPlayers()
    {
        Dictionary<int, Player> p = new Dictionary<int, Player>();

        foreach (KeyValuePair<int, Player> kvp in players)
        {
            if (null != kvp.Value)
            {
                p.Add(kvp.Key, kvp.Value);
            }
        }
        return p;
    }

    public Player GetSelfPlayer()
    {
        if (players.ContainsKey(PhotonNetwork.player.ID))
        {
            return players[PhotonNetwork.player.ID];
        }
        return null;
    }

    public Dictionary<int, Player> getPlayers_lamster()
    {
        return players_lamster;
    }

    public Dictionary<int, Player> getPlayers_pursuer()
    {
        return players_pursuer;
    }

    /// <summary>
    /// Matches on the player-info id, which is separate from the photon key, and returns the first
    /// match by linear scan.
    /// </summary>
    public Player GetPlayerByPlayerId(int playerId)
    {
        foreach (Player each in players.Values)
        {
            if (playerId == each.getPlayerInfo().id)
            {
                return each;
            }
        }
        return null;
    }

    /// <summary>
    /// 查询人类追捕者
    /// </summary>
    /// <returns></returns>
    public Player findHumanPursuer()
    {
        foreach (KeyValuePair<int, Player> kv in getInstance().getPlayers())
        {
            // Photon IDs below 1000 count as human; the first match in dictionary order is
            // returned.
            if (kv.Value.GetPhotonPlayerId() < 1000 && kv.Value.GetFaction() == Faction.pursuer)
            {
                return kv.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 查询人类猎物
    /// </summary>
    /// <returns></returns>
    public Player findHumanLamster()
    {
        foreach (KeyValuePair<int, Player> kv in getInstance().getPlayers())
        {
            // Also skips lamsters that are dead, in ghost form or have isDownZero set.
            if (kv.Value.GetPhotonPlayerId() < 1000 && kv.Value.GetFaction() == Faction.lamster && !kv.Value.isDie && !kv.Value.isGhost && !kv.Value.isDownZero)
            {
                return kv.Value;
            }
        }
        return null;
    }

    /// <summary>
    /// 检查双方阵营是否有血量，确定哪方胜利
    /// </summary>
    /// <returns><c>true</c>, if players HP was checked, <c>false</c> otherwise.</returns>
    public bool CheckPlayersHP()
    {
        // True when either side has all its players at 0 HP or less; the pursuer side is checked
        // first.
        return CheckPlayers_pursuerHP() || CheckPlayers_lamsterHP();
    }

    /// <summary>
    /// 检查追捕阵营是否有活着的玩家
    /// </summary>
    /// <returns><c>true</c>, if players_pursuer HP was checked, <c>false</c> otherwise.</returns>
    private bool CheckPlayers_pursuerHP()
    {
        // An empty side returns false, so a wipe is never reported outside team mode. Pursuers
        // with HP 0 and 0 give true; any one above 0 gives false.
        if (players_pursuer.Count < 1)
        {
            return false;
        }
        foreach (KeyValuePair<int, Player> kvp in players_pursuer)
        {
            if (kvp.Value.getHp() > 0)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 检测侦查阵营是否有玩家活着
    /// </summary>
    /// <returns><c>true</c>, if players_lamster HP was checked, <c>false</c> otherwise.</returns>
    private bool CheckPlayers_lamsterHP()
    {
        // Same rule as the pursuer check, applied to the lamster side.
        if (players_lamster.Count < 1)
        {
            return false;
        }
        foreach (KeyValuePair<int, Player> kvp in players_lamster)
        {
            if (kvp.Value.getHp() > 0)
            {
                return false;
            }
        }
        return true;
    }
}
