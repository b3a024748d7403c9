using Xunit;

public class Level7Tests
{
    const string Tape = "tap BagItem[0]\ntap Level7/Motor\n";
    static string Link(int a, int b) => $"tap Pop7Belt/W{a}\ntap Pop7Belt/W{b}\n";
    // Fuel from the belt machine's tray, the egg hatched by egg and fuel, the sun stone from the nest.
    const string Hatch = @"tap Pop7Belt/Tray/Fuel
        tap PopCloseTrigger 0 -800
        tap Level7/Egg
        wait 1
        tap BagItem[1]
        tap Level7/Incubator
        tap BagItem
        tap Level7/Heater
        wait 3
        tap Level7/Nest
        wait 1
        tap Level7/Door
        ";
    const string Sun = "down BagItem\nmove BagItem -40 0\nmove Pop7DoorLock/Slot\nup Level7/BG\nwait 1\nexpect! pops: Pop7DoorLock\n";

    [Fact]
    public void Level7_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level7.txt").Run(Tape + "tap Level7/Machine\n" + Link(0, 1) + Link(1, 3) + Link(3, 2) + "wait 1\n"
            + Hatch + "tap PopCloseTrigger 0 -800\ntap Level7/Star\ntap Level7/Moon\ntap Level7/Door\n" + Sun + @"tap BtnHelp
            expect Spend 3 coins
            tap Window_CW/Root/BtnNo
            tap Level7/DoorOpen
            wait 3
            tap Window_Chat
            wait 2
            tap Window_Chat
            wait 3
            expect level: Level8");
        Assert.Equal("7", play.Global(AppConst.KeyLevelNow));
        Assert.Equal("1", play.Global(AppConst.KeyCoinLevel6));
    }

    // Belts come back as saved and a wrong one comes off by a tap; linked before the cable is taped, the
    // wheels open the machine only once it turns. The sun stone set in the door stays after a reload, a
    // tap takes it back, and the door opens once sun, star and moon are set. Both stay open after a reload:
    // the sun in the open door, the wheels at 0.
    [Fact]
    public void Level7_LocksKeepTheirStateAfterReload()
    {
        Play play = new Play().Run("Level7.txt").Run("tap Level7/Machine\n" + Link(0, 2) + Link(1, 3));
        play = play.Reload().Run("tap Level7/Machine\nexpect W0/N: 0\nexpect W3/N: 1\ntap Pop7Belt/Lines/Line[0]\nexpect W0/N: 1\n"
            + Link(0, 1) + Link(3, 2) + "wait 1\nexpect W2/N: 0\nexpect! Tray/Fuel\ntap PopCloseTrigger 0 -800\n" + Tape
            + "tap Level7/Machine\nwait 1\nexpect image Pop7Belt/Tray/Fuel\n" + Hatch + "tap BagItem\ntap Pop7DoorLock/Slot\nexpect image Level7/DoorSun");
        play.Reload().Run("expect image Level7/DoorSun\nexpect image Level7/Chick\nexpect! Level7/Glass\ntap Level7/Door\ntap Pop7DoorLock/Slot\nexpect! image Level7/DoorSun\n"
            + "tap PopCloseTrigger 0 -800\ntap Level7/Star\ntap Level7/Moon\ntap Level7/Door\nexpect pops: Pop7DoorLock\n" + Sun + "expect touch Level7/DoorOpen")
            .Reload().Run("expect image Level7/DoorSun\nexpect touch Level7/DoorOpen\ntap Level7/Machine\nexpect W0/N: 0\nexpect W1/N: 0\nexpect W2/N: 0\nexpect W3/N: 0");
    }
}
