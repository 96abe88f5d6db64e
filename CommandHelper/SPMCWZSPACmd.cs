/*
 * Builds the byte frames for four device commands (read address, write address, read state, write
 * state) and parses the device's replies. Outgoing frames start with the 0x3A byte and incoming
 * frames with 0x2A. Except for the fixed read-address frame, each frame ends with a CalcSum
 * checksum. CheckReceiceData is the shared gate: both response handlers run it with their own
 * expected function code and read a value only when it reports "true".
 */
namespace CommandHelper;

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 指令功能辅助类
/// </summary>
public class SPMCWZSPACmd : BaseCmd
{
    /// <summary>
    /// Function codes, which sit at byte index 2 of a frame. CheckReceiceData and
    /// MainPage.ReceiveData read them from there.
    /// </summary>
    public const int ACTION_READ_ADDRESS = 0x41;
    public const int ACTION_WRITE_ADDRESS = 0x61;
    public const int ACTION_READ_STATE = 0x4F;
    public const int ACTION_WRITE_STATE = 0x6F;

    /// <summary>
    /// MainPage.GetProductCode casts this to a byte and returns it.
    /// </summary>
    public int PRODUCT_CODE = 1;


    /// <summary>
    /// 获得读地址的命令
    /// </summary>
    /// <returns></returns>
    public byte[] GetReadAddressCmd(byte ProductCode=1)
    {
        // A fixed frame with no address and no appended checksum. Its third byte matches
        // ACTION_READ_ADDRESS.
        string str = $"3A FF 41 01 7B";

        var result=HexStringToByte(str).ToList();

        return  result.ToArray();
    }
    public Dictionary<string, uint> HandleReadAddressResponse(byte[] data,string localAddressKey,string targetAddressKey="")
    {
        Dictionary<string, uint> dic = new();
        var verify = CheckReceiceData(data, ACTION_READ_ADDRESS);
        if (verify["DataCorrect"] == "true")
        {
            // The address comes only from the fourth byte, data[3]. The other three arguments are
            // zero. A failed check returns null instead of an empty dictionary.
            uint localAddress = BytesToUInt(0x00, 0x00, 0x00, data[3]);

            dic.Add(localAddressKey, localAddress);
            return dic;
        }
        return null;
    }

    public byte[] GetWriteAddressCmd(uint LocalAddress,uint TargetAddress=0x00,byte ProductCode = 1)
    {
        string str = $"3A FF 61      ";

        var result = HexStringToByte(str).ToList();
        // The new address is appended after the fixed prefix. CalcSum is then taken over
        // everything built so far, so the checksum byte stays last.
        result.AddRange(ULongToByte(LocalAddress, 1));

        result.Add(CalcSum(result.ToArray()));

        return result.ToArray();
    }

    public byte[] GetReadStateCmd(uint LocalAddress)
    {
        string str = $"3A    4F 01    ";

        var result = HexStringToByte(str).ToList();
        // Inserting at index 1 puts the address straight after the leading byte. With a one-byte
        // address the function code then lands at index 2.
        result.InsertRange(1,ULongToByte(LocalAddress, 1));

        result.Add(CalcSum(result.ToArray()));

        return result.ToArray();
    }
    
    public Dictionary<string, uint>? HandleReadStateResponse(byte[] data, string stateKey)
    {
        Dictionary<string, uint> dic = new();
        var verify = CheckReceiceData(data, ACTION_READ_STATE);
        if (verify["DataCorrect"] == "true")
        {
            // Same layout as the address reply: the state value is taken from data[3] alone.
            uint state =BytesToUInt(0x00, 0x00, 0x00, data[3]);
            dic.Add(stateKey, state);

            return dic;
        }
        return null;
    }

    public byte[] GetWriteStateCmd(uint LocalAddress,uint State)
    {
        string str = $"3A    6F      ";

        var result = HexStringToByte(str).ToList();
        // The address goes in at index 1, as in GetReadStateCmd, and the state byte goes after the
        // function code. The checksum is computed last over both.
        result.InsertRange(1,ULongToByte(LocalAddress, 1));
        result.AddRange(ULongToByte(State, 1));

        result.Add(CalcSum(result.ToArray()));

        return result.ToArray();
    }



    /// <summary>
    /// 验证接收数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="expectFuntionCode"></param>
    /// <param name="expectProductCode"></param>
    /// <returns></returns>
    
    public override Dictionary<string, string> CheckReceiceData(byte[] data, byte? expectFuntionCode = null, byte? expectProductCode = null)
    {
        Dictionary<string, string> dic = new();
        // Checks run in a fixed order and the first failure returns. The dictionary always holds
        // both "DataCorrect" and "DataNotCorrectReason".
        if (data == null || data.Length == 0)
        {
            dic.Add("DataCorrect", "false");
            dic.Add("DataNotCorrectReason", $"数据为空");
            return dic;
        }
        // Needing at least five bytes keeps data[2], data[3] and the checksum slice inside the
        // array.
        if (data.Length < 5)
        {
            dic.Add("DataCorrect", "false");
            dic.Add("DataNotCorrectReason", $"数据长度不匹配，数据长度不小于5");
            return dic;
        }
        if (data.First() != 0x2A)
        {
            dic.Add("DataCorrect", "false");
            dic.Add("DataNotCorrectReason", $"数据首字节不为0x2A");
            return dic;
        }
        // With no expected code, any function byte passes. For example, expecting 0x41 against a
        // reply with 0x4F at index 2 fails here, before the checksum is looked at.
        if (expectFuntionCode != null && data[2] != expectFuntionCode)
        {
            dic.Add("DataCorrect", "false");
            dic.Add("DataNotCorrectReason", $"功能码不匹配，预期功能码 - {expectFuntionCode}，实际功能码 - {data[2]}");
            return dic;
        }
        // Every byte except the last is summed and compared with the trailing byte.
        int sum = CalcSum(data.Take(data.Length - 1).ToArray());
        if (!(data.Last() == sum))
        {
            dic.Add("DataCorrect", "false");
            dic.Add("DataNotCorrectReason", $"校验和不匹配，预期校验和 - {sum}，实际校验和 - {data.Last()}");
            return dic;
        }
        dic.Add("DataCorrect", "true");
        dic.Add("DataNotCorrectReason", $"");
        return dic;
    }
}
