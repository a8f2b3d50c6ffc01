/*
 * Defines the custom UNET message ids and the MessageBase payloads sent with them for lobby slots,
 * names, game start, state snapshots, cowry throws, pawn moves and chat. Each class writes its
 * fields in Serialize and reads them back in Deserialize in the same order, so adding or
 * reordering a field has to change both methods together. Integer fields travel as packed unsigned
 * 32-bit values and are cast back to int on read. Classes with no fields send only their message
 * id.
 */
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Ids start at 1000, clear of the low values UNET's MsgType reserves for its own system messages;
/// each id has to stay unique and the same on every peer.
/// </summary>
public class TNetworkMessageIds
{
    //Slot Management Messages
    public const int RequestSlotId      = 1000;
    public const int AssignSlotId       = 1001;
    public const int UnAssignSlotId     = 1002;

    //Lobby screen Messages
    public const int ChangeNameId       = 1003;

    public const int StartGameId        = 1004;

    public const int GameInfoRequestId  = 1005;

    public const int PlayerIdsInfoId    = 1006;

    public const int PawnIDsInfoId      = 1007;

    public const int GamePlayInfoId     = 1008;

    public const int ThrowId            = 1009;
    public const int SyncCowryId        = 1010;
    public const int ThrowEndId         = 1011;
    public const int PawnSelectedId     = 1012;
    public const int ReleasePawnWithSCId = 1013;
    public const int ChatMessageID      = 1014;
}

public class MsgRequestSlot : MessageBase
{
    public string NickName = string.Empty;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.Write(NickName);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        NickName = reader.ReadString();
    }
}

public class MsgAssignSlot : MessageBase
{
    public string IP = string.Empty;
    public string NickName = string.Empty;
    public bool IsServer = false;
    public string pType = string.Empty;
    public int index;

    /// <summary>
    /// Wire order is IP, NickName, IsServer, pType, index; Deserialize reads the same sequence, and
    /// a mismatch would misread every later field.
    /// </summary>
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.Write(IP);
        writer.Write(NickName);
        writer.Write(IsServer);
        writer.Write(pType);
        // Packed encoding takes fewer bytes for small values; a negative index cast to uint
        // becomes a large value with a longer encoding, and the int cast on read restores it in an
        // unchecked context.
        writer.WritePackedUInt32((uint)index);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        IP = reader.ReadString();
        NickName = reader.ReadString();
        IsServer = reader.ReadBoolean();
        pType = reader.ReadString();
        index = (int)(reader.ReadPackedUInt32());
    }
}

public class MsgUnAssignSlot : MessageBase
{
    public int index;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)index);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        index = (int)(reader.ReadPackedUInt32());
    }
}

public class MsgChangeName : MessageBase
{
    public string IP = string.Empty;
    public string Name = string.Empty;

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.Write(IP);
        writer.Write(Name);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        IP = reader.ReadString();
        Name = reader.ReadString();
    }
}

/// <summary>
/// Carries no fields: the receiver acts on the StartGameId message id alone.
/// </summary>
public class MsgStartGame : MessageBase
{
}

public class MsgGameInfoRequest : MessageBase
{
}

public class MsgPlayerIDsInfo : MessageBase
{
    public string data;
    /// <summary>
    /// UNET builds received messages through a parameterless constructor before Deserialize fills
    /// data, so this one has to stay.
    /// </summary>
    public MsgPlayerIDsInfo()
    {
    }

    public MsgPlayerIDsInfo(string info)
    {
        data = info;
    }

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.Write(data);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        data = reader.ReadString();
    }
}

public class MsgPawnIDsInfo : MessageBase
{
    public string data;
    public MsgPawnIDsInfo()
    {
    }

    public MsgPawnIDsInfo(string info)
    {
        data = info;
    }

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.Write(data);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        data = reader.ReadString();
    }
}

public class MsgGamePlayInfo : MessageBase
{
    public string data;
    public MsgGamePlayInfo()
    {
    }

    public MsgGamePlayInfo(string info)
    {
        data = info;
    }

    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.Write(data);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        data = reader.ReadString();
    }
}

public class MsgThrow : MessageBase
{
}

public partial class MsgSyncCowry : MessageBase
{
    public int index;

    /// <summary>
    /// Writes position as a Vector3, then rotation as a Quaternion, then index packed; Deserialize
    /// reads the same three in that order.
    /// </summary>
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.Write(position);
        writer.Write(rotation);
        writer.WritePackedUInt32((uint)index);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        position = reader.ReadVector3();
        rotation = reader.ReadQuaternion();
        index = (int)reader.ReadPackedUInt32();
    }
}

public class MsgThrowEnd : MessageBase
{
    public int result;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        // Packed, so small throw results take a single byte.
        writer.WritePackedUInt32((uint)result);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        result = (int)reader.ReadPackedUInt32();
    }
}

public class MsgPawnSelected : MessageBase
{
    public int index;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)index);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        index = (int)reader.ReadPackedUInt32();
    }
}

public class MsgReleasePawnWithSC : MessageBase
{
    public int id;
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)id);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        id = (int)reader.ReadPackedUInt32();
    }
}

public class MsgChatMessage : MessageBase
{
    public int index;
    public int playerID;

    /// <summary>
    /// index goes before playerID; changing the order on one side only would swap the two values on
    /// the receiver.
    /// </summary>
    public override void Serialize(UnityEngine.Networking.NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)index);
        writer.WritePackedUInt32((uint)playerID);
    }

    public override void Deserialize(UnityEngine.Networking.NetworkReader reader)
    {
        index = (int)reader.ReadPackedUInt32();
        playerID = (int)reader.ReadPackedUInt32();
    }
}
