/*
 * Covers SP_DP100 in two parts: a local slave table kept in a throwaway SQLite file, and the byte
 * frames for reading the device version and the polling table. The database test sets the static
 * path on DataAccess first, then drives the table with the same SqLiteHelper calls the dialog
 * uses. Frames use product code 08, with the first argument as the target address and the second
 * as the local address.
 */
using CommandHelper;
using SP_DP100.DAL;
using SP_DP100.Helpers;
using Xunit;

namespace TestTools.Tests;

/// <summary>
/// SP_DP100：本地从机表（DataAccess、SqLiteHelper，临时数据库）与设备的版本、轮询表（SP_DP100Cmd）
/// </summary>
public class SP_DP100Tests
{
    private readonly SP_DP100Cmd cmd = new SP_DP100Cmd();

    [Fact]
    public void SlaveTable_InsertUpdateReadDelete()
    {
        // A new GUID on each run gives the test its own database file in the temp folder.
        var path = Path.Combine(Path.GetTempPath(), "SP-DP100-" + Guid.NewGuid() + ".db");
        // The path is a static setting, so it is assigned before the DataAccess instance and the
        // helper built from ConnString are created.
        DataAccess.ConnSqlLiteDbPath = path;
        var dataAccess = new DataAccess();
        dataAccess.CreateSlaveTable();
        // 对话框的 SQL
        var helper = new SqLiteHelper(DataAccess.ConnString);
        Assert.True(helper.InsertValues("INSERT INTO Sys_Slave ( SlaveAddress,SlaveBeginAddress,SlaveRegisterNum ) VALUES(1,16,2) "));
        // SlaveID is read back because the insert does not set it, and both the update and the
        // delete need it.
        var id = helper.ReadTable2("select * from Sys_Slave").Rows[0]["SlaveID"].ToString();
        Assert.True(helper.UpdateValues2($"UPDATE Sys_Slave SET SlaveAddress='3',SlaveBeginAddress='32',SlaveRegisterNum='4' WHERE SlaveID={id}"));

        var row = helper.ReadTable2("select * from Sys_Slave").Rows.Cast<System.Data.DataRow>().Single();
        // Values written as quoted text come back as 64-bit integers, which is why the row fields
        // are cast to long.
        Assert.Equal((3L, 32L, 4L), ((long)row["SlaveAddress"], (long)row["SlaveBeginAddress"], (long)row["SlaveRegisterNum"]));

        // An id that is not a number returns false and leaves the row in place, as the following
        // assertions show.
        Assert.False(dataAccess.DeleteSlaveParam("abc"));
        Assert.True(dataAccess.DeleteSlaveParam(id));
        Assert.Empty(helper.ReadTable2("select * from Sys_Slave").Rows);
        helper.CloseConnection();
    }

    [Fact]
    public void QueryDeviceVersion()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 08 56 00 01 01 A0"), cmd.GetQueryDeviceVersionCmd(5, 1));
        var version = cmd.HandleQueryDeviceVersionResponse(cmd.HexStringToByte("2A 00 01 00 05 08 56 00 05 01 01 02 03 04 9E"), "hw", "sw");
        // Bytes 01 02 become V1.2 and bytes 03 04 become V3.4.
        Assert.Equal(("V1.2", "V3.4"), (version["hw"], version["sw"]));
    }

    [Fact]
    public void ReadAndWritePollingTable()
    {
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 08 50 00 01 01 9A"), cmd.GetReadDeviceContentCmd(5, 1));
        // After the leading 01 come mode 00, RTU code 03, slave count 02, delay 0A and timeout 14,
        // then five bytes per slave: the address (1 byte) and the big-endian begin address and
        // register count (2 bytes each). That gives 6 + 5 × 2 = 16 = 0x10.
        var slaves = cmd.HandleReadDeviceContentResponse(cmd.HexStringToByte("2A 00 01 00 05 08 50 00 10 01 00 03 02 0A 14 01 00 10 00 02 02 00 20 00 04 F5"));
        Assert.Equal(new[] { (1u, 0x10u, 2u), (2u, 0x20u, 4u) }, slaves.Select(s => (s.slaveAddress, s.slaveBeginAddress, s.slaveRegisterSum)));

        // 页面：数据长度 6 + 5 × 从机数，模式、RTU指令、从机数、延时、超时，再每个从机 (地址, 起始地址, 数量)
        Assert.Equal(cmd.HexStringToByte("3A 00 05 00 01 08 70 00 10 01 00 03 02 0A 14 01 00 10 00 02 02 00 20 00 04 25"),
            cmd.GetWriteDeviceParamCmd(5, 1, 16, 0, "3", 2, 10, 20, new List<uint> { 1, 0x10, 2, 2, 0x20, 4 }));
    }

    [Theory]
    [InlineData("2A 00 01 00 05 08 56 00 05 01 01 02 03 04 9F")]
    [InlineData("2A 00 01 00 05 08 50 00 05 01 01 02 03 04 98")]
    public void Parses_RejectBadChecksumOrWrongFunction(string hex)
    {
        // One frame has checksum 9F where 9E is correct; the other has a correct checksum but
        // function 0x50. Both make the version parser return null.
        Assert.Null(cmd.HandleQueryDeviceVersionResponse(cmd.HexStringToByte(hex), "hw", "sw"));
    }
}
