using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the example's scenes, one test a job, then the error paths. The engine
/// stand-in is one world, so tests run one at a time.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The first click on Login opens the form and the second submits it, so the returned screen is
    /// the one shown after the submit. The default details are the account that
    /// LogIn_KeepsTheUsersIdAndOpensTheMenu expects to get id "1".
    /// </summary>
    static string LogIn(string username = "alice", string password = "wonderland")
    {
        Play.Start();
        Play.Do("click Login");
        Play.Do("type Username " + username);
        Play.Do("type Password " + password);
        return Play.Do("click Login");
    }

    /// <summary>
    /// Logs in with the default account and presses Play, which returns the first room of a new
    /// session.
    /// </summary>
    static string StartGame()
    {
        LogIn();
        return Play.Do("click Play");
    }

    /// <summary>
    /// Walking into the Door with a room name raises its prompt, and pressing E travels there.
    /// Returns the new room's screen.
    /// </summary>
    static string Go(string room)
    {
        Play.Do("walk Door to " + room);
        return Play.Do("press E");
    }

    /// <summary>
    /// This is looked up again on every use because the object changes between games, and the
    /// lookup gives null after game over.
    /// </summary>
    static GameSession Session => UnityEngine.Object.FindFirstObjectByType<GameSession>();

    static ObjectiveManager Objectives => UnityEngine.Object.FindFirstObjectByType<ObjectiveManager>();

    /// <summary>Picks objectives until the one with this item comes up.</summary>
    static void Objective(string item)
    {
        // Picks a new objective until its spawn item matches, with no limit on the number of
        // tries.
        while (Objectives.GetSpawnItem() != item)
        {
            Objectives.GenerateCurrentObjective();
        }
    }

    /// <summary>The living character standing in the loaded room, or null.</summary>
    static string CharacterHere() => UnityEngine.Object.FindFirstObjectByType<Character>()?.gameObject.name;

    /// <summary>
    /// Reads a private instance field by name and casts it to string. A misspelt name makes
    /// GetField return null, so the call then throws.
    /// </summary>
    static string Field(object target, string name) =>
        (string)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    [Fact]
    public void LogIn_KeepsTheUsersIdAndOpensTheMenu()
    {
        string screen = LogIn();

        Assert.StartsWith("== Main Menu ==", screen);
        // The menu opening is not enough to pass: the UserManager must also hold the id string
        // "1".
        Assert.Equal("1", UnityEngine.Object.FindFirstObjectByType<UserManager>().GetID());
    }

    /// <summary>
    /// An empty form reports both fields, joined with the screen's "\n  " indent. An unknown name
    /// reports only the username, and a known name with a wrong password reports only the password.
    /// </summary>
    [Theory]
    [InlineData("", "", "Username Error: Please enter your username\n  Password Error: Please enter your password")]
    [InlineData("carol", "x", "Username Error: Incorrect username")]
    [InlineData("alice", "nope", "Password Error: Incorrect password")]
    public void LogIn_RefusesMissingOrWrongDetails(string username, string password, string message)
    {
        string screen = LogIn(username, password);

        Assert.StartsWith("== Login ==", screen);
        Assert.Contains(message, screen);
        // Wrong details are field errors and must not appear as the connection failure.
        Assert.DoesNotContain("General Error", screen);
    }

    [Fact]
    public void LogIn_WithoutAServer_ShowsTheGeneralError()
    {
        Play.Start();
        // Port 0 lets the OS pick a free port. Stopping the listener once the port is read leaves
        // an address that refuses connections, which is what GAME_SERVER is pointed at.
        var unused = new TcpListener(IPAddress.Loopback, 0);
        unused.Start();
        string server = Environment.GetEnvironmentVariable("GAME_SERVER");
        Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:" + ((IPEndPoint)unused.LocalEndpoint).Port);
        unused.Stop();
        try
        {
            string screen = LogIn();

            Assert.StartsWith("== Login ==", screen);
            Assert.Contains("General Error: An error has occurred. Please try again later.", screen);
            Assert.DoesNotContain("Incorrect", screen);
        }
        finally
        {
            // Restores the earlier value; if that was null, setting it removes the variable again.
            Environment.SetEnvironmentVariable("GAME_SERVER", server);
        }
    }

    [Fact]
    public void Menu_FollowsTheLoginState()
    {
        // Each button is listed with (on) or (off) for whether it is interactable. The same block
        // is checked again after logout.
        string loggedOut = "button Login (on)\n  button Register (on)\n  button Play (off)\n  button Stats (off)\n  button Logout (off)";
        Assert.Contains(loggedOut, Play.Start());

        Assert.Contains("button Login (off)\n  button Register (off)\n  button Play (on)\n  button Stats (on)\n  button Logout (on)", LogIn());

        Assert.Contains(loggedOut, Play.Do("click Logout"));
        // Logout clears the id to an empty string.
        Assert.Equal("", UnityEngine.Object.FindFirstObjectByType<UserManager>().GetID());
    }

    [Fact]
    public void Play_StartsASessionInTheFoyer()
    {
        string screen = StartGame();

        Assert.StartsWith("== Foyer ==", screen);
        // Each of the three tasks starts at zero: drinks and mess out of 3, snacks out of 1.
        Assert.Matches(@"Objective Text: (Deliver drinks \(0/3\)|Clean up mess \(0/3\)|Put out snacks \(0/1\))", screen);
        Assert.Equal(new[] { "Dog", "Penguin", "Red Panda", "Rabbit", "Sheep" }, Session.characterList.Select(c => c.name));
        Assert.Single(Session.characterList, c => c.killer);
        // "N/A" means nobody died in round 1. Otherwise exactly one character is dead.
        Assert.Equal(Session.GetRoundDeadCharacter() == "N/A" ? 0 : 1, Session.characterList.Count(c => !c.alive));
        Assert.Equal(1, Session.GetRound());
        Assert.NotNull(UnityEngine.Object.FindFirstObjectByType<PlayerPositionManager>());

        // A later scene's own objective manager leaves the shown task and its progress alone.
        Objectives.IncrementComplete();
        // Adds a second ObjectiveManager after one unit of progress. The re-rendered screen must
        // still show 1 done.
        new GameObject("Objective Manager").AddComponent<ObjectiveManager>();
        Assert.Contains("(1/", Play.Do("leave"));
    }

    [Fact]
    public void Door_RecordsTheRoomsAndLoadsTheRoom()
    {
        StartGame();

        Assert.Contains("Prompt: \"E\" to go to Kitchen", Play.Do("walk Door to Kitchen"));
        Assert.StartsWith("== Kitchen ==", Play.Do("press E"));
        var ppm = UnityEngine.Object.FindFirstObjectByType<PlayerPositionManager>();
        // The position manager moves the old current room into lastRoom.
        Assert.Equal("Foyer", Field(ppm, "lastRoom"));
        Assert.Equal("Kitchen", Field(ppm, "currentRoom"));
        // Only one PlayerPositionManager may stay live after the scene load.
        Assert.Single(UnityEngine.Object.FindObjectsByType<PlayerPositionManager>(FindObjectsSortMode.InstanceID));
    }

    [Fact]
    public void Rooms_EachHoldOneLivingCharacterAndTheBodyLiesInAnEmptyOne()
    {
        StartGame();
        var seen = new System.Collections.Generic.List<string>();
        string bodyRoom = null;
        // Goes back to the Foyer after each room, so every trip starts from the same place.
        foreach (string room in Scenes.Rooms)
        {
            string screen = Go(room);
            seen.Add(CharacterHere());
            // A room showing a body must have no living character in it, and the body shown must
            // be the round's dead character.
            if (screen.Contains("image Dead "))
            {
                Assert.Null(CharacterHere());
                Assert.Contains("image Dead " + Session.GetRoundDeadCharacter(), screen);
                bodyRoom = room;
            }
            Go("Foyer");
        }

        var living = Session.characterList.Where(c => c.alive && !c.arrested).Select(c => c.name);
        // The rooms visited together hold every living, unarrested character, each once.
        Assert.Equal(living.OrderBy(n => n), seen.Where(n => n != null).OrderBy(n => n));
        Assert.Equal(Session.GetRoundDeadCharacter() == "N/A", bodyRoom == null);
        Go(Scenes.Rooms[0]);
        // Going back to the first room shows the same character, so placements hold for the round.
        Assert.Equal(seen[0], CharacterHere());
    }

    [Fact]
    public void Talk_ShowsTheLineForCharacterRoundAndKiller_AndWalkingAwayHidesIt()
    {
        StartGame();
        Go("Living Room");
        // The test needs a living character to be standing in the Living Room.
        string character = CharacterHere();

        Assert.Contains("Talk Text: \"E\" to talk", Play.Do("walk " + character));
        string screen = Play.Do("press E");
        Assert.Contains("image Dialogue Box", screen);
        Assert.Contains("image Dialogue Icon (" + character + " Icon)", screen);
        Assert.Contains("Dialogue Name: " + character, screen);
        // The line is chosen by character, round and killer, and the dialogue shows those three
        // values.
        Assert.Contains("Dialogue Text: [" + character + ", round 1, killer " + Session.GetKiller() + "]", screen);

        screen = Play.Do("leave");
        Assert.DoesNotContain("Dialogue", screen);
        Assert.DoesNotContain("Talk Text", screen);
    }

    [Fact]
    public void ObjectiveItem_AppearsInTheRoomAndIsPickedUp()
    {
        StartGame();
        Objective("Drink");

        string screen = Go("Kitchen");
        Assert.Contains("Objective Text: Deliver drinks (0/3)", screen);
        Assert.Contains("image Drink", screen);

        // Walking onto the item picks it up: its image goes away and the session records what the
        // player holds.
        Assert.DoesNotContain("image Drink", Play.Do("walk Drink"));
        Assert.Equal("Drink", Session.GetPlayerHolding());
    }

    [Fact]
    public void Drinks_GivenToThreeCharacters_CompleteTheTask()
    {
        StartGame();
        Objective("Drink");
        int given = 0;
        // Where is evaluated lazily, so rooms stop being visited as soon as given reaches 3. The
        // pre-increment in the check below expects the count shown to go 1, 2, 3.
        foreach (string room in Scenes.Rooms.Where(r => given < 3))
        {
            Go(room);
            if (CharacterHere() != null)
            {
                Play.Do("walk Drink");
                Assert.Contains("\"G\" to give drink", Play.Do("walk " + CharacterHere()));
                Assert.Contains("Deliver drinks (" + ++given + "/3)", Play.Do("press G"));
            }
            Go("Foyer");
        }

        Assert.True(Objectives.GetTaskComplete());
    }

    [Fact]
    public void Drinks_GPromptOnlyWhileHoldingOne_AndNoSecondDrinkForTheSameCharacter()
    {
        StartGame();
        Objective("Drink");
        Go("Kitchen");
        string character = CharacterHere();

        // Without a drink there is no G prompt, and pressing G anyway leaves the count at 0.
        Assert.DoesNotContain("\"G\"", Play.Do("walk " + character));
        Assert.Contains("Deliver drinks (0/3)", Play.Do("press G"));

        Play.Do("walk Drink");
        Play.Do("walk " + character);
        Play.Do("press G");
        // Leaving and coming back respawns a drink. The same character then gets no prompt, the
        // count stays at 1 and the drink stays held.
        Go("Foyer");
        Go("Kitchen");
        Play.Do("walk Drink");
        Assert.DoesNotContain("\"G\"", Play.Do("walk " + character));
        Assert.Contains("Deliver drinks (1/3)", Play.Do("press G"));
        Assert.Equal("Drink", Session.GetPlayerHolding());
    }

    [Fact]
    public void Mess_CleanedInThreeRooms_CompletesTheTask_AndStaysCleaned()
    {
        StartGame();
        Objective("Mess");
        // A held drink shows that cleaning neither needs nor uses up the held item.
        Session.SetPlayerHolding("Drink");

        Go("Kitchen");
        // A mess counts as soon as the player walks onto it, so the first room gives 1/3.
        Assert.Contains("Clean up mess (1/3)", Play.Do("walk Mess"));
        Go("Foyer");
        // A cleaned mess does not come back when the room is entered again.
        Assert.DoesNotContain("image Mess", Go("Kitchen"));
        Go("Foyer");
        Go("Bedroom");
        Play.Do("walk Mess");
        Go("Foyer");
        Assert.False(Objectives.GetTaskComplete());
        Go("Bathroom");

        Assert.Contains("Clean up mess (3/3)", Play.Do("walk Mess"));
        Assert.True(Objectives.GetTaskComplete());
        Assert.Equal("Drink", Session.GetPlayerHolding());
    }

    [Fact]
    public void Snacks_PutOutOnTheSpotOnce_CompleteTheTask()
    {
        StartGame();
        Objective("Snack");

        Go("Kitchen");
        // The snack is taken in the Kitchen and put out at the Dining Room spot, after which the
        // session holds "N/A" again.
        Play.Do("walk Snack");
        Go("Foyer");
        Go("Dining Room");
        Assert.Contains("Put out snacks (1/1)", Play.Do("walk Snack Spot"));
        Assert.True(Objectives.GetTaskComplete());
        Assert.Equal("N/A", Session.GetPlayerHolding());

        // Holding a snack again and going back to the spot must not count a second time.
        Session.SetPlayerHolding("Snack");
        Play.Do("walk Snack Spot");
        Assert.Equal(1, Objectives.GetObjectivesComplete());
    }

    [Fact]
    public void GuessBoard_OpensOnlyOnceTheTaskIsComplete()
    {
        StartGame();

        // Before the task is complete the board gives no prompt, and E leaves the player in the
        // Foyer.
        Assert.DoesNotContain("Prompt", Play.Do("walk Guess Board"));
        Assert.StartsWith("== Foyer ==", Play.Do("press E"));

        // Marks the task complete directly instead of doing one.
        Objectives.SetTaskComplete(true);
        Assert.Contains("Prompt: \"E\" to guess the killer", Play.Do("walk Guess Board"));
        Assert.StartsWith("== GuessBoard ==", Play.Do("press E"));
    }

    /// <summary>Starts games until one has a dead character.</summary>
    static void StartGameWithADeath()
    {
        do
        {
            // Every try starts the world again through Play.Start. The loop has no limit.
            StartGame();
        }
        while (Session.GetRoundDeadCharacter() == "N/A");
    }

    static string OpenBoard()
    {
        // Forces the task complete so the board opens. It only works where the Guess Board is,
        // which is the Foyer after StartGame.
        Objectives.SetTaskComplete(true);
        Play.Do("walk Guess Board");
        return Play.Do("press E");
    }

    [Fact]
    public void Board_MarksTheDead_AndAChoiceEnablesConfirm()
    {
        StartGameWithADeath();
        string screen = OpenBoard();
        string dead = Session.GetRoundDeadCharacter();

        // The dead character's photo swaps to its dead image with blood, and that character cannot
        // be guessed.
        Assert.Contains("image " + dead + " Photo (Dead " + dead + ")", screen);
        Assert.Contains("image " + dead + " Blood", screen);
        Assert.Contains("button Guess " + dead + " (off)", screen);
        Assert.Contains("button Confirm (off)", screen);

        // Confirm stays off until a guess is chosen. Any character other than the dead one enables
        // it.
        string suspect = Scenes.Characters.First(c => c != dead);
        screen = Play.Do("click Guess " + suspect);
        Assert.Contains("Guess Text: You think " + suspect + " is the killer.", screen);
        Assert.Contains("button Confirm (on)", screen);
    }

    [Fact]
    public void WrongGuess_ArrestsAndStartsTheNextRoundInTheFoyer()
    {
        StartGame();
        OpenBoard();
        string wrong = Session.characterList.First(c => c.alive && !c.killer).name;
        Play.Do("click Guess " + wrong);

        Assert.StartsWith("== Foyer ==", Play.Do("click Confirm"));
        Assert.Equal(2, Session.GetRound());
        Assert.True(Session.characterList.Single(c => c.name == wrong).arrested);
        // A wrong guess arrests that character, starts round 2 and resets the task.
        Assert.False(Objectives.GetTaskComplete());
        // No character is recorded for the Kitchen yet in the new round.
        Assert.Null(UnityEngine.Object.FindFirstObjectByType<CharacterSpawnerManager>().GetCharacter("Kitchen"));

        string screen = OpenBoard();
        Assert.Contains("image " + wrong + " Bars", screen);
        Assert.Contains("button Guess " + wrong + " (off)", screen);
    }

    [Fact]
    public void RightGuess_EndsTheGame_ShowsTheKiller_AndPostsTheGameToTheServer()
    {
        StartGame();
        // Visiting the Kitchen records a character there, which is checked to be gone once a new
        // game starts.
        Go("Kitchen");
        Go("Foyer");
        OpenBoard();
        string killer = Session.GetKiller();
        // Records are counted first so that only this game's posts are compared.
        int posted = Play.Server.Records.Count;
        Play.Do("click Guess " + killer);

        string screen = Play.Do("click Confirm");
        Assert.StartsWith("== Game Over ==", screen);
        Assert.Contains("Killer Text: " + killer + " was the killer.", screen);
        Assert.Contains("image " + killer + " Arrested", screen);
        Assert.Null(Session);
        // The two posts are sorted before comparing, so their order does not matter. guesses=1
        // counts the single confirm.
        Assert.Equal(new[] { "send_game_data.php userID=1 killer=" + killer + " win=True", "send_stats.php userID=1 guesses=1 win=True" },
            Play.Server.Records.Skip(posted).OrderBy(r => r));

        Assert.StartsWith("== Main Menu ==", Play.Do("click Main Menu"));
        Play.Do("click Play");
        Assert.Null(UnityEngine.Object.FindFirstObjectByType<CharacterSpawnerManager>().GetCharacter("Kitchen")); // a new game, new rooms
    }
}
