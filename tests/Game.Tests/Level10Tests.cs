/*
 * Plays level 10 from script files to the finish window, and checks that the serial lock, the door
 * lock and the lift each keep their state across reloads.
 */
using Xunit;

public class Level10Tests
{

    [Fact]
    public void Level10_PlaysToTheFinishWindow()
    {
        Play play = new Play().Run("Level10.txt").Run("Level10End.txt");
        Assert.Contains("windows: Window_Finish", play.Look());
        // Chat21 is saved as 1 once the level's last chat has played.
        Assert.Equal("1", Play.Level("Level10", "Chat21"));
    }

    [Fact]
    public void Level10_ReloadKeepsGateSerialAndDoorLock()
    {
        Play play = new Play().Run("Level10.txt");
        // The open serial lock: levers down, hints out, lamps lit, lever 0's own light off (it never lights), nothing to tap.
        play = play.Reload().Run(@"
            tap Console2
            expect image Pop10Serial/L2: L10Lamp
            expect image Pop10Serial/T2/Flash: ItemLight at 740,860 filled 0
            expect image Pop10Serial/T2/Light
            expect! image Pop10Serial/T0/Light
            expect! touch Pop10Serial/T
            tap PopCloseTrigger 0 -800
            expect image Level10/Car: L10Car at 705,946
            expect! image Level10/Gate/Gear0
            expect text Level10/Gate/Consoles/Clue1: 2 - 4
            expect touch Level10/Gate/Consoles/Console2
            expect touch Level10/Keypad
            expect! touch Level10/Exit/Lift
            tap Keypad
            tap Pop10DoorLock/B1
            tap Pop10DoorLock/B3
            tap Pop10DoorLock/B0
            tap Pop10DoorLock/B2
            wait 1.5");
        // After the four keypad taps, a reload shows the door open, the keypad no longer touchable
        // and the lift touchable.
        play = play.Reload().Run(@"
            expect image Level10/Exit/Door: L10Door at 176,660
            expect! touch Level10/Keypad
            expect touch Level10/Exit/Lift
            tap Lift
            wait 1");
        play = play.Reload().Run(@"
            expect touch Level10/Exit/Lift");
        // After the lift is tapped and the game reloaded, the lift stays usable and the saved step
        // is 18.
        Assert.Equal("18", Play.Level("Level10", "StepNow"));
    }
}
