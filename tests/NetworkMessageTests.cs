/*
 * Writes each network message type with UnityEngine.Networking's writer, reads it back through a
 * NetworkMessage, and compares the JsonUtility dumps of the two objects, so each field JsonUtility
 * serialises is checked without per-type assertions. A second case also checks a chat message's
 * two fields by value, with a player id of 100000, above the 65535 that 16 bits hold, so fields
 * read in the wrong order or narrowed would show.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class NetworkMessageTests
{
    static T RoundTrip<T>(T message) where T : MessageBase, new()
    {
        var writer = new NetworkWriter();
        message.Serialize(writer);
        // ReadMessage creates a new T and fills it from the reader.
        var read = new NetworkMessage { reader = new NetworkReader(writer.ToArray()) }.ReadMessage<T>();
        Assert.Equal(JsonUtility.ToJson(message), JsonUtility.ToJson(read));
        return read;
    }

    [Fact]
    public void Every_message_reads_back_as_written()
    {
        RoundTrip(new MsgRequestSlot { NickName = "Asha" });
        RoundTrip(new MsgAssignSlot { IP = "10.77.0.2", NickName = "Ravi", IsServer = true, pType = "Human", index = 3 });
        RoundTrip(new MsgUnAssignSlot { index = 2 });
        RoundTrip(new MsgChangeName { IP = "10.77.0.1", Name = "Meera" });
        RoundTrip(new MsgPlayerIDsInfo("Red|0|Green|1|"));
        RoundTrip(new MsgPawnIDsInfo("Red|0|4|Red|1|5|"));
        RoundTrip(new MsgGamePlayInfo("<TGame|0|1|LoopPoint|True|4|OnGoing|>"));
        RoundTrip(new MsgSyncCowry { position = new Vector3(1.5f, -2f, 3.25f), rotation = new Quaternion(0.1f, 0.2f, 0.3f, 0.9f), index = 3 });
        RoundTrip(new MsgThrowEnd { result = 8 });
        RoundTrip(new MsgPawnSelected { index = 1 });
        RoundTrip(new MsgReleasePawnWithSC { id = 300 });
        RoundTrip(new MsgChatMessage { index = 5, playerID = 260 });
    }

    [Fact]
    public void Fields_keep_their_order_and_large_numbers()
    {
        var read = RoundTrip(new MsgChatMessage { index = 1, playerID = 100000 });
        Assert.Equal(1, read.index);
        Assert.Equal(100000, read.playerID);
    }
}
