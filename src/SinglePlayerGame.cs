/*
 * Runs a local game. Start sets the mode and initializes, then after two seconds starts play and
 * restores any loaded save. Update dispatches on Stage to the base wait handlers. Each loop point
 * saves the game once the first turn has ended, and ending the game clears the save.
 */
using UnityEngine;
using System.Collections;

public class SinglePlayerGame : TGame {

    private bool startSaving;
    void Start()
    {
        Mode = GameMode.SinglePlayer;
        Initialize();
        StartCoroutine("HoldStartGame");
        
	}

    void Update()
    {
        
        if (Stage == GameCycle.WaitForThrow)
        {
           
            WaitForThrow();
        }
        else if (Stage == GameCycle.WaitForThrowEnd)
        {
            WaitForThrowEnd();
        }
        else if (Stage == GameCycle.WaitForSelection)
        {
            WaitForSelection();
        }
        else if (Stage == GameCycle.WaitForMoveEnd)
        {
            WaitForMoveEnd();
        }
    }

    IEnumerator HoldStartGame()
    {
        yield return new WaitForSeconds(2);
        //start game
        StartGame();

        // Player and pawn IDs are applied before the gameplay data. LoadedGame is then cleared so
        // the save is restored only once.
        if (TSaveGame.LoadedGame != null)
        {
            HudMan.ThrowUI.Hide();
            SetPlayerIDsInfo(TSaveGame.LoadedGame.PlayerIDs);
            SetPawnIDsInfo(TSaveGame.LoadedGame.PawnIDs);
            DeserializeGamePlayInfo(TSaveGame.LoadedGame.GameData);
            TSaveGame.LoadedGame = null;
        }
        
    }



    #region Overriddes from TGame
    public override void LoopPoint()
    {
        base.LoopPoint();
        // False until the first TurnEnd, so the initial loop does not overwrite a save that is
        // still being restored. A completed game is not saved again after EndGame cleared it.
        if (startSaving && State != GameState.Completed)
        {
            TSaveGame.SaveGame();
        }
        
    }

    public override void EndGame()
    {
        base.EndGame();
        TSaveGame.ClearSavedGame();
    }

    public override void TurnEnd()
    {
        base.TurnEnd();
        // Turns on saving for every later LoopPoint.
        startSaving = true;
        
    }
    #endregion

    private void HitAnalytics()
    {
        int HumanCount = 0;
        int AiCount = 0;
        foreach (TPlayer player in Players)
        {
            if (player.Type == PlayerType.Human)
            {
                HumanCount++;
            }
            else
            {
                if (player.Type == PlayerType.AI)
                {
                    AiCount++;
                }
            }

        }

        // Only the mode name is sent, as the action.
        GameManager.InvokeAnalyticEvent(name: "GamePlay", step: "GameStarted", action: Mode.ToString());
    }

}
