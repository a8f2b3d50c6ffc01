using UnityEngine.Networking;
using Xunit;

public class LANSeatTests : GameTest
{
    static NetworkConnection From(string address) { return new NetworkConnection { address = address }; }

    [Fact]
    public void A_seat_goes_to_the_first_free_place_until_the_table_is_full()
    {
        if (Outside()) return;
        var lan = TLANManager.Instance;
        lan.Slots[0] = new LANSlot("10.77.0.1", "Host", true, PlayerType.Human);
        lan.Slots[2] = new LANSlot("10.77.0.3", "Bot", false, PlayerType.AI);
        Assert.True(lan.AssignSlot(From("::ffff:10.77.0.2"), "Ravi"));
        Assert.Equal("10.77.0.2", lan.Slots[1].IP);
        Assert.Equal(PlayerType.Human, lan.Slots[1].PType);
        Assert.True(lan.AssignSlot(From("10.77.0.4"), "Meera"));
        Assert.Equal("Meera", lan.Slots[3].NickName);
        Assert.Equal(4, lan.NumOfPlayerSlots);
        Assert.False(lan.AssignSlot(From("10.77.0.5"), "Late"));
    }

    [Fact]
    public void Leaving_frees_every_seat_of_that_address()
    {
        if (Outside()) return;
        var lan = TLANManager.Instance;
        lan.AssignSlot(From("10.77.0.2"), "Ravi");
        lan.AssignSlot(From("10.77.0.3"), "Meera");
        lan.AssignSlot(From("10.77.0.2"), "Ravi again");
        lan.UnAssignSlot("10.77.0.2");
        Assert.Equal(1, lan.NumOfPlayerSlots);
        Assert.Equal("Meera", lan.Slots[1].NickName);
        Assert.Equal(PlayerType.None, lan.Slots[0].PType);
    }
}
