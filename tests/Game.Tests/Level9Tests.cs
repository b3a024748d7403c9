using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Level9Tests
{
    const string Code = "tap Btn1\ntap Btn1\ntap Btn0\ntap Btn1\ntap Btn0\ntap Btn0\ntap Btn1\nwait 1";
    const string Exit = "wait 1\ntap Level9/Exit\nwait 3\ntap Window_Chat\nwait 2\ntap Window_Chat\nwait 3";

    // Turns the gear (read from its rotation) to each fish still swimming, 1, 2 and 8 steps, and catches it.
    static void Tank(Play p)
    {
        p.Run("wait 0.5");
        int k = (int)Math.Round((360 - Start.Find("Pop9Shark/Gear").transform.eulerAngles.z) / 30) % 12;
        int[] keys = { 1, 2, 8 };
        for (int i = 0; i < 3; i++)
        {
            if (Start.Find("Pop9Shark/Fish" + i).GetComponent<Image>().color.a == 0) continue;
            for (; k != keys[i]; k = (k + 1) % 12) p.Run("tap Pop9Shark/Gear");
            p.Run("tap Pop9Shark/Fish" + i);
        }
    }

    [Fact]
    public void Level9_PlaysToTheNextLevel()
    {
        Play play = new Play().Run("Level9.txt");
        Tank(play);
        play.Run("Level9Code.txt");
        // The code does nothing before the coin; with it a wrong code fails, the right one opens the door.
        play.Run(Code + "\nexpect pops: Pop9DoorLock\ntap BagItem\ntap Pop9DoorLock/Slot\ntap Btn0" + Code.Substring(8)
            + "\nexpect pops: Pop9DoorLock\n" + Code + "\n" + Exit);
        Assert.Equal("9", play.Global(AppConst.KeyLevelNow));
    }

    [Fact]
    public void Level9_TankRestoresAfterReload()
    {
        // A fish tapped at the wrong angle swims on; one caught and the gear's angle survive a reload. Opening
        // slides Gear2 up; after a reload the tank shows it up and the door open.
        Play play = new Play().Run("Level9.txt").Run("tap Pop9Shark/Gear\nwait 0.5");
        int k = (int)Math.Round((360 - Start.Find("Pop9Shark/Gear").transform.eulerAngles.z) / 30) % 12;
        play.Run("tap Pop9Shark/Fish" + (k == 1 ? 1 : 0) + "\nexpect! image Pop9Shark/Fish0/Caught\nexpect! image Pop9Shark/Fish1/Caught");
        for (; k != 1; k = (k + 1) % 12) play.Run("tap Pop9Shark/Gear");
        play.Run("tap Pop9Shark/Fish0");
        play = play.Reload().Run("tap Level9/Tank\nexpect image Pop9Shark/Fish0/Caught\nexpect Pop9Shark/Gear at 540,910 turned 330");
        Tank(play);
        play.Run("expect image Pop9Shark/Gear2\nexpect! Gear2: L9Gear at 540,1340\nexpect! touch Pop9Shark/Gear\nwait 1\nexpect Gear2: L9Gear at 540,1340");
        Assert.Equal("1", Play.Level("Level9", "StepNow"));
        play = play.Reload().Run("tap Level9/Tank\nexpect image Pop9Shark/GearUp: L9Gear at 540,1340\nexpect! Gear2").Run("Level9Code.txt");
        play.Run("tap BagItem\ntap Pop9DoorLock/Slot\n" + Code).Reload().Run("expect image Level9/Exit/Open0: L9Door at 390,610\n"
            + "expect image Level9/Exit/Open1: L9Door at 690,610\nexpect! Door0\nexpect touch Level9/Exit");
    }
}
