/*
 * Exercises board rules in a live match through the GameTest helpers. Pawns are placed straight
 * onto path indices or zones, throws are forced, and positions, scores, ranks, turn and stage are
 * then checked. Each test stops at once when Outside() returns true.
 */
using System.Linq;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void Pawns_move_only_to_an_exact_fit_and_not_onto_their_own_on_an_unsafe_square()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        var red = Player(PlayerColor.Red);
        var p = red.Pawns;
        Place(p[0], 46);
        Place(p[1], 4);
        Place(p[2], 6);
        // Writes the throw result straight into CowryMan instead of throwing, so one board can be
        // checked against several results. p[3] is never placed, and it shows up only for results
        // 4 and 8.
        System.Func<int, Pawn[]> movable = result => { Game.CowryMan.LastResult = result; return red.ListMovablePawns().ToArray(); };
        Assert.Equal(new[] { p[0], p[1], p[2] }, movable(3));
        // With 4, p[0] at 46 would go to 50 and drops out, though 46 + 3 = 49 kept it in for a 3.
        Assert.Equal(new[] { p[1], p[2], p[3] }, movable(4));
        // With 2, p[1] at 4 would land on its own p[2] at 6, so it is left out.
        Assert.Equal(new[] { p[0], p[2] }, movable(2));
        Place(p[2], 7);
        Place(p[1], 5);
        // Now p[1] at 5 plus 2 lands on p[2] at 7 and is allowed, so 7 counts as a square where
        // own pawns may share.
        Assert.Equal(new[] { p[0], p[1], p[2] }, movable(2));
        Assert.Equal(new[] { p[1], p[2], p[3] }, movable(8));
    }

    [Fact]
    public void A_capture_sends_the_pawn_home_and_the_bonus_grows_within_a_turn_but_not_on_a_safe_square()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.None, PlayerType.None);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green);
        var pawn = red.Pawns[0];
        Place(pawn, 2);
        // Square(red, n) gives the zone at Red's path index n, so the green pawns stand on Red's
        // 4, 6 and 7.
        Place(green.Pawns[0], Square(red, 4));
        Place(green.Pawns[1], Square(red, 6));
        Place(green.Pawns[2], Square(red, 7));
        Throw(2);
        Move(pawn);
        Assert.Equal(0, green.Pawns[0].LocationPathIndex);
        // From 2, a throw of 2 lands on 4: the green pawn goes back to index 0 and Red earns 50.
        Assert.Equal(50, red.score);
        Throw(2);
        Move(pawn);
        Assert.Equal(0, green.Pawns[1].LocationPathIndex);
        // A second capture in the same turn adds 100, for 150 in all.
        Assert.Equal(150, red.score);
        Assert.Contains("text HudManager/PlayerHUDs/Red/Score: 150", Screen());
        Throw(1);
        Move(pawn);
        // From 6, a throw of 1 reaches 7. The green pawn stays there, no points are added, and the
        // turn passes to Green.
        Assert.Equal(Square(red, 7), green.Pawns[2].LocationZone);
        Assert.Equal(150, red.score);
        Assert.Equal(green, Game.WhosTurn);
    }

    [Fact]
    public void The_computer_takes_a_direct_capture()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.AI, PlayerType.None, PlayerType.None);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green);
        Throw(1);
        WaitUntil(() => Game.WhosTurn == green);
        Place(green.Pawns[0], 10);
        Place(green.Pawns[1], 20);
        // Green's pawn at 10 needs a 2 to reach Red's pawn on Green's 12. The pawn at 20 cannot
        // reach it with that throw.
        Place(red.Pawns[0], Square(green, 12));
        // Forces the computer's next throw to 2 and leaves the move to it. The wait ends once the
        // red pawn is sent home.
        Game.CowryMan.SetThrowWithResult(2);
        WaitUntil(() => red.Pawns[0].LocationPathIndex == 0);
        Assert.Equal(12, green.Pawns[0].LocationPathIndex);
        Assert.Equal(50, green.score);
    }

    [Fact]
    public void Finishers_rank_in_order_and_the_rest_by_score()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.Human, PlayerType.Human);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green), blue = Player(PlayerColor.Blue), yellow = Player(PlayerColor.Yellow);
        Game.PlayerFinished(blue);
        Game.PlayerFinished(red);
        green.score = 50;
        yellow.score = 120;
        Game.EndGame();
        // Blue and Red finished in that order and take ranks 1 and 2. Yellow, with 120, ranks
        // above Green, with 50.
        Assert.Equal(new[] { 2, 4, 1, 3 }, new[] { red.Rank, green.Rank, blue.Rank, yellow.Rank });
        // Finishers get 300 and 200, while the unfinished scores stay as set.
        Assert.Equal(new[] { 200f, 50f, 300f, 120f }, new[] { red.score, green.score, blue.score, yellow.score });
        Assert.Equal(1, TProfileData.Instance.GamesPlayed);
        Assert.Equal(0, TProfileData.Instance.GamesWon);
    }

    [Fact]
    public void The_game_state_string_restores_the_board()
    {
        if (Outside()) return;
        StartMatch(PlayerType.Human, PlayerType.Human, PlayerType.Human, PlayerType.None);
        TPlayer red = Player(PlayerColor.Red), green = Player(PlayerColor.Green), blue = Player(PlayerColor.Blue);
        Place(red.Pawns[1], 10);
        Place(green.Pawns[2], 49);
        red.score = 250;
        red.KilledPawns.Add(green.Pawns[3]);
        green.GotKilled = true;
        Game.IsFirstKill = false;
        // Every value set above is undone after the capture, so the restore has something to bring
        // back.
        string state = Game.GetSerializedGamePlayInfo();
        Place(red.Pawns[1], 0);
        Place(green.Pawns[2], 3);
        red.score = 0;
        red.KilledPawns.Clear();
        green.GotKilled = false;
        Game.IsFirstKill = true;
        Game.DeserializeGamePlayInfo(state);
        Assert.Equal(10, red.Pawns[1].LocationPathIndex);
        Assert.Contains(red.Pawns[1], Square(red, 10).Pawns);
        Assert.True(green.Pawns[2].IsCompleted);
        Assert.Equal(250, red.score);
        Assert.Equal(new[] { green.Pawns[3] }, red.KilledPawns);
        Assert.True(green.GotKilled);
        Assert.False(Game.IsFirstKill);
        Assert.Equal(red, Game.WhosTurn);
        Assert.Equal(GameCycle.WaitForThrow, Game.Stage);
        // After a round trip with Green marked finished and the stage at DataUpdate, the turn
        // passes to Blue and Green is dropped from the playing players.
        green.IsFineshed = true;
        Game.Stage = GameCycle.DataUpdate;
        Game.DeserializeGamePlayInfo(Game.GetSerializedGamePlayInfo());
        Assert.Equal(blue, Game.WhosTurn);
        Assert.DoesNotContain(green, Game.PlayingPlayers);
    }
}
