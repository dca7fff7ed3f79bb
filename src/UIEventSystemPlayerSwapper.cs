/*
 * Decides which Rewired player drives the UI event system by keeping Rewired's isPlaying flag true
 * only for the chosen player. The Assign methods fill a list of candidates, which Update scans
 * each frame. Input from the playing candidate refreshes a timestamp. Input from another
 * candidate, once 0.2 s have passed since that timestamp, makes that candidate master through
 * SwapEventSystemMasterPlayer, which also asks the visible menu to refresh its button prompts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;
using System.Collections.Generic;

public class UIEventSystemPlayerSwapper : MonoBehaviour
{
    [SerializeField]
    List<Rewired.Player> potentialMasterPlayers = new List<Rewired.Player>(6);
    EventSystem eventSystem;

    [SerializeField]
    float timeOfLastSystemPlayerInput;
    static float minTimeBetweenControllerSwaps = 0.2f; // small debounce to avoid swapping when gamepad re-establishes connection

    [SerializeField]
    int masterPlayerID;

    void Start()
    {
        this.eventSystem = EventSystem.current;
        AssignAllPlayersToEventSystem();
    }

    void Update()
    {
        // No candidate can take over while the game is paused on the pause menu.
        if (Singleton<GameManager>.Instance.gameState == GameManager.GameState.Paused &&
            Singleton<UIManager>.Instance.GetCurrentMenu().MenuID == UIMenuBase.MenuType.Pause)
        {
            return;
        }

        if (this.eventSystem != null && this.eventSystem.enabled)
        {
            // If there's still nobody, default back to the first local player
            if (potentialMasterPlayers.Count == 0 && eventSystem.sendNavigationEvents)
            {
                // While the list stays empty this runs every frame, handing control to Rewired
                // player 0 again.
                SwapFirstPlayerToEventSystem();
            }

            // Loop through all potential masters to see if anybody is trying to use the UI 
            for (int i = 0; i < potentialMasterPlayers.Count; i++)
            {
                if (potentialMasterPlayers[i] != null)
                {
                    // If this player is already playing, make sure to update the last time they pressed a button
                    if (potentialMasterPlayers[i].isPlaying)
                    {
                        // The first candidate with input ends this frame's scan, so a non-playing
                        // candidate listed before the master is checked ahead of it.
                        if (GetAnyUIButtonOrAxisInput(potentialMasterPlayers[i]))
                        {
                            timeOfLastSystemPlayerInput = Singleton<TimeKeeper>.Instance.CurrentTimeUnscaled;
                            return;
                        }
                    }
                    else // this player isn't currently playing, check to see if they want to SwapPlayer
                    {
                        // The timestamp is set by the master's input or by a swap. For example, if
                        // the master pressed at t = 10.0, another candidate's input is ignored
                        // until unscaled time passes 10.2.
                        if (Singleton<TimeKeeper>.Instance.TimeSinceUnscaled(timeOfLastSystemPlayerInput) > minTimeBetweenControllerSwaps && GetAnyUIButtonOrAxisInput(potentialMasterPlayers[i]))
                        {
                            SwapEventSystemMasterPlayer(potentialMasterPlayers[i]);
                            timeOfLastSystemPlayerInput = Singleton<TimeKeeper>.Instance.CurrentTimeUnscaled;
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first playing candidate and caches its id. With none playing it falls back to
    /// Rewired player 0, and it returns null with id -1 only when there are no Rewired players at
    /// all.
    /// </summary>
    public Rewired.Player GetCurrentMasterPlayer()
    {
        for (int i = 0; i < potentialMasterPlayers.Count; i++)
        {
            if (potentialMasterPlayers[i].isPlaying)
            {
                this.masterPlayerID = potentialMasterPlayers[i].id;
                return potentialMasterPlayers[i];
            }
        }
        if (ReInput.players.playerCount > 0)
        {
            this.masterPlayerID = 0;
            return ReInput.players.Players[0];
        }
        this.masterPlayerID = -1;
        return null;
    }

    Rewired.Player GetFirstPlayerPressingAnyButton()
    {
        if (potentialMasterPlayers.Count == 0)
        {
            return null;
        }
        for (int i = 0; i < potentialMasterPlayers.Count; i++)
        {
            if (potentialMasterPlayers[i] != null)
            {
                // Any button on any controller the candidate owns counts here, not just the UI
                // actions used by Update.
                foreach (Controller controller in potentialMasterPlayers[i].controllers.Controllers)
                {
                    if (controller.GetAnyButtonDown())
                    {
                        return potentialMasterPlayers[i];
                    }
                }
            }
        }
        return null;
    }

    void SwapEventSystemMasterPlayer(Rewired.Player masterPlayer)
    {
        // The old master is read before the flags change, so the comparison below sees the
        // previous owner.
        Rewired.Player currentMaster = GetCurrentMasterPlayer();

        foreach (Rewired.Player player in ReInput.players.Players)
        {
            // Every Rewired player, listed or not, is updated: only masterPlayer ends up playing,
            // and a null master clears them all.
            if (masterPlayer != null && player == masterPlayer)
            {
                player.isPlaying = true;
            }
            else
            {
                player.isPlaying = false;
            }
        }

        // If we on a menu, tell it to update the button prompts and stuff 
        if (currentMaster == null || masterPlayer == null || currentMaster != masterPlayer)
        {
            UIMenuBase visibleMenu = Singleton<UIManager>.Instance.GetCurrentMenu();

            if (visibleMenu != null)
            {
                visibleMenu.UpdateMasterButtonPrompts();
            }
        }
    }

    bool GetAnyUIButtonOrAxisInput(Rewired.Player rwPlayer)
    {
        // A press this frame on either of two button actions, or any non-zero value on either of
        // two axis actions, counts as UI input; the actions are given by numeric id.
        return (rwPlayer.GetButtonDown(18) ||
            rwPlayer.GetButtonDown(19) ||
         Mathf.Abs(rwPlayer.GetAxis(16)) > 0f || Mathf.Abs(rwPlayer.GetAxis(17)) > 0f);
    }

    void SwapFirstPlayerToEventSystem()
    {
        if (ReInput.players.Players.Count > 0)
        {
            SwapEventSystemMasterPlayer(ReInput.players.Players[0]);
        }
    }

    public void ClearAllPlayersFromEventSystem()
    {
        // Flags are cleared before the list, so no player is left playing. Update then reassigns
        // player 0 if navigation events are on.
        SwapEventSystemMasterPlayer(null);
        potentialMasterPlayers.Clear();
    }

    public void SwapFirstPlayerPressingAnyButtonToEventSystem()
    {
        Rewired.Player firstPlayer = GetFirstPlayerPressingAnyButton();

        if (firstPlayer == null)
        {
            return;
        }
        SwapEventSystemMasterPlayer(firstPlayer);
    }

    // NOTE: Assumes all Rewired Player's have already been initialized 
    public void AssignAllPlayersToEventSystem()
    {
        potentialMasterPlayers.Clear();
        foreach (Rewired.Player player in ReInput.players.Players)
        {
            potentialMasterPlayers.Add(player);
        }
        SwapFirstPlayerToEventSystem();
    }

    public void AssignSpecificPlayerToEventSystem(Rewired.Player rwPlayer)
    {
        // Adding does not change the master; the player only competes in later Update scans.
        if (!potentialMasterPlayers.Contains(rwPlayer))
        {
            potentialMasterPlayers.Add(rwPlayer);
        }
    }

    public void RemoveSpecificPlayerFromEventSystem(Rewired.Player rwPlayer)
    {
        // Removing leaves the player's isPlaying flag as it was, so a removed master stays playing
        // until another swap.
        if (potentialMasterPlayers.Contains(rwPlayer))
        {
            potentialMasterPlayers.Remove(rwPlayer);
        }
    }
}
