/*
 * Builds 16-byte SCSI command blocks for a USB storage device and sends them through
 * UsbScsi.SendSCSICmd2Usb. A few use standard opcodes: INQUIRY, READ CAPACITY, READ(10) and
 * WRITE(10). Most use vendor opcodes 0xEE, 0xED, 0xDE, 0xF0 or 0xF2. Each helper builds a fresh
 * CmdData, sets only the CDB bytes it needs, sizes DataLength and DataBuf for the direction, and
 * calls SendCmd. Read helpers hand back data only when the send succeeds. The only shared state is
 * MainForm.isFPGADebug, which SendCmd checks before anything reaches the device.
 * PhysicalBlkPageRead, AddEccInPhy and AddEccInLog each chain two sends in a fixed order and stop
 * at the first failure.
 */
using LBA.Win32;
using Microsoft.Win32.SafeHandles;
using System;

namespace MPTool
{
    /// <summary>
    /// Holds only constants, a nested type and static methods, so no state carries from one command
    /// to the next; multi-step sequences are ordered by the callers.
    /// </summary>
    public class LBA_DLL
    {

        #region 命令控制

        /// <summary>
        /// Describes one command: the device handle, the CDB, the data buffer and its length. A new
        /// instance is built for every send, so any CDB byte a helper does not set goes out as
        /// zero.
        /// </summary>
        public class CmdData
        {
            /// <summary>
            /// The caller's open device handle, passed through unchanged. No method here closes or
            /// disposes it, so the caller keeps ownership.
            /// </summary>
            public SafeFileHandle UsbHandle;
            /// <summary>
            /// Byte count of the data phase, cast to uint for the transport. It is 0 for NoData
            /// commands. For reads it also sizes DataBuf. For writes it is set separately from the
            /// array later stored in DataBuf, so it, not that array's length, is the count the
            /// transport receives.
            /// </summary>
            public int DataLength;
            /// <summary>
            /// Null by default, and NoData commands leave it null. It is passed by ref, so the
            /// transport may replace the array; that is why read helpers take their result from
            /// cmdData.DataBuf after the call.
            /// </summary>
            public byte[] DataBuf;
            /// <summary>
            /// Zero-filled 16-byte CDB with the opcode in byte 0. The standard opcodes follow their
            /// SCSI layouts, but several helpers also set bytes 11 to 15, past the end of a 10-byte
            /// CDB.
            /// </summary>
            public byte[] CmdBuf = new byte[16];
        }

        /// <summary>
        /// Unit for nearly every length here: a count of N sectors becomes N*512 bytes, so a count
        /// of 12 gives 6144 bytes.
        /// </summary>
        public const int ONE_SECTOR_SIZE = 512;

        /// <summary>
        /// Direction codes are handed straight to SendSCSICmd2Usb; 1 means the device returns data
        /// to the host. SCSICMD takes these same numeric values as its Type argument.
        /// </summary>
        public const byte DataIn = 1;
        /// <summary>
        /// Host sends DataBuf to the device.
        /// </summary>
        public const byte DataOut = 0;
        /// <summary>
        /// No data phase: DataLength stays 0 and DataBuf stays null.
        /// </summary>
        public const byte NoData = 2;

        /// <summary>
        /// Common send path for every single-command helper except SendCmdWithSenseBuf. It returns
        /// the transport's success flag, and callers return false on failure before they touch any
        /// output argument.
        /// </summary>
        public static bool SendCmd(CmdData CmdData, int Direction)
        {
            // Receives the transport's sense bytes, which are not returned; callers who need sense
            // data use SendCmdWithSenseBuf.
            byte[] bUsbIDSenseBuf = new byte[32];

            // In FPGA debug mode nothing is sent and true is returned. Read helpers then hand back
            // their freshly zeroed buffers: ReadUSBID yields 512 zero bytes, GetStatus yields 0,
            // and S1_CardSize computes 0+1 = 1.
            if (MainForm.isFPGADebug)
            {
                return true;
            }
            else
            {
                return UsbScsi.SendSCSICmd2Usb(Direction, CmdData.UsbHandle, ref CmdData.CmdBuf, ref CmdData.DataBuf, (uint)CmdData.DataLength, out bUsbIDSenseBuf);
            }
        }

        /// <summary>
        /// Makes the same transport call as SendCmd but returns the sense buffer. It does not check
        /// MainForm.isFPGADebug, so it reaches the device even in debug mode.
        /// </summary>
        public static bool SendCmdWithSenseBuf(CmdData CmdData, int Direction, out byte[] SenesBuf)
        {
            // Assigned first to meet the out-parameter rule; the transport's out argument replaces
            // it.
            SenesBuf = new byte[32];

            return UsbScsi.SendSCSICmd2Usb(Direction, CmdData.UsbHandle, ref CmdData.CmdBuf, ref CmdData.DataBuf, (uint)CmdData.DataLength, out SenesBuf);
        }

        /// <summary>
        /// An all-zero CDB is opcode 0x00, SCSI TEST UNIT READY. There is no data phase, so the
        /// result reflects only command status.
        /// </summary>
        public static bool SCSI_Test_Ready(SafeFileHandle UsbHandle)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.DataLength = 0;

            return LBA_DLL.SendCmd(cmdData, LBA_DLL.NoData);
        }

        /// <summary>
        /// Sends the same all-zero CDB as SCSI_Test_Ready but requests a 24-byte data-in phase and
        /// returns those bytes.
        /// </summary>
        public static bool SCSI_Test_Media(SafeFileHandle UsbHandle, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.DataLength = 0;
            cmdData.DataLength = 24;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!LBA_DLL.SendCmd(cmdData, LBA_DLL.DataIn))
            {
                return false;
            }

            // Buf is replaced only on success; after a failure the caller's array reference is
            // left as it was passed.
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// Standard INQUIRY, opcode 0x12. Byte 4 is the allocation length, 0x24 or 36 bytes, while
        /// the data phase is sized at 512 bytes, and the whole 512-byte array is returned.
        /// </summary>
        public static bool ReadUSBID(SafeFileHandle UsbHandle, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0x12;
            cmdData.CmdBuf[4] = (byte)(0x24);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!LBA_DLL.SendCmd(cmdData, LBA_DLL.DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// Vendor 0xEE/0xA4 with bOn written directly as 0x01 or 0x00. NoClock goes to byte 14, the
        /// slot most helpers here use for it.
        /// </summary>
        public static bool ForceNoMedia(SafeFileHandle UsbHandle, bool bOn, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xA4;
            cmdData.CmdBuf[2] = (byte)(bOn ? 0x01 : 0x00);
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);

            return LBA_DLL.SendCmd(cmdData, LBA_DLL.NoData);
        }

        /// <summary>
        /// bOn is inverted here: true writes 0x00 to byte 2 and false writes 0x01, the opposite of
        /// ForceNoMedia. OP goes into byte 3 unchanged.
        /// </summary>
        public static bool VEN_PowerCtrl(SafeFileHandle UsbHandle, bool bOn, byte OP, bool NoClock)
        {

            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xA1;
            cmdData.CmdBuf[2] = (byte)(bOn ? 0x00 : 0x01);
            cmdData.CmdBuf[3] = OP;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = 0;

            if (!LBA_DLL.SendCmd(cmdData, LBA_DLL.NoData))
            {
                return false;
            }
            // The 500 ms pause happens only after a successful send, so the caller's next command
            // waits; a failed send returns at once without waiting.
            System.Threading.Thread.Sleep(500);
            return true;
        }

        /// <summary>
        /// Builds the same all-zero NoData command as SCSI_Test_Ready, so the two methods behave
        /// identically.
        /// </summary>
        public static bool Scsi_Test_Ready(SafeFileHandle UsbHandle)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.DataLength = 0; //Test cmd no data

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Reads one 512-byte sector through 0xEE/0x02 with byte 14 left at zero.
        /// </summary>
        public static bool S1_ReadID(SafeFileHandle UsbHandle, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x02;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// Same command as S1_ReadID except that byte 14 carries the NoClock flag.
        /// </summary>
        public static bool S1_SignalReadID(SafeFileHandle UsbHandle, ref byte[] Buf, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x02;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// ID1 selects byte 1, 0x90 when true and 0xA0 when false. Only the first 4 response bytes
        /// reach the caller.
        /// </summary>
        public static bool S1RD_ID(SafeFileHandle UsbHandle, ref byte[] Buf, bool ID1)
        {
            byte[] tmpBuf = new byte[ONE_SECTOR_SIZE];
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = (byte)(ID1 ? 0x90 : 0xA0); ;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            tmpBuf = cmdData.DataBuf;
            // Copies into the caller's existing array instead of replacing the reference, so Buf
            // must be non-null with at least 4 elements or Array.Copy throws. Elements past index
            // 3 are left unchanged.
            Array.Copy(tmpBuf, Buf, 4);
            return true;
        }
        /// <summary>
        /// NoData command whose byte 14 is 0x20, the same value WriteImage puts there when Security
        /// is true.
        /// </summary>
        public static bool ChgInitMode(SafeFileHandle UsbHandle)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;//Set Key
            cmdData.CmdBuf[2] = 0x3E;//InitMode
            cmdData.CmdBuf[14] = 0x20;

            return SendCmd(cmdData, NoData);
        }
        /// <summary>
        /// One-sector read. Byte 11 is 1, matching the sector count of the data phase, the same
        /// pairing as in GetStatus, ReadISPPageNo and ReadSRAM.
        /// </summary>
        public static bool iRDInit(SafeFileHandle UsbHandle, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;//Set Key
            cmdData.CmdBuf[2] = 0x82;//Flash Key
            cmdData.CmdBuf[11] = 0x01;
            cmdData.CmdBuf[14] = 0x20;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// Identical to iRDInit except byte 2 is 0x83 instead of 0x82; it also reads one sector
        /// into Buf.
        /// </summary>
        public static bool iSetInit(SafeFileHandle UsbHandle, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;//Set Key
            cmdData.CmdBuf[2] = 0x83;//Flash Key
            cmdData.CmdBuf[11] = 0x01;
            cmdData.CmdBuf[14] = 0x20;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }
        /// <summary>
        /// Sends 0xEE/0x67 with bOn as 1 or 0 and no data. TM_SetAES does the same with 0xDE/0x63
        /// after a 100 ms pause.
        /// </summary>
        public static bool SetAES(SafeFileHandle UsbHandle, bool bOn)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x67;
            cmdData.CmdBuf[2] = (byte)(bOn ? 0x01 : 0x00);

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Vendor opcode 0xF0 with the trim value in byte 1. GetWriteTime uses the same opcode with
        /// byte 1 at zero and a 4-byte read.
        /// </summary>
        public static bool TrimOSC(SafeFileHandle UsbHandle, byte Trim)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xF0;
            cmdData.CmdBuf[1] = Trim;

            return SendCmd(cmdData, NoData);
        }

        public static bool MPModeCmdNo(SafeFileHandle UsbHandle, ref byte CmdNo)
        {
            // Cleared before the send, so after a failure the caller sees 0 rather than its
            // previous value.
            CmdNo = 0x00;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xF2;
            cmdData.DataLength = 4;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            // Of the 4 returned bytes, only byte 0 is used.
            CmdNo = cmdData.DataBuf[0];
            return true;
        }

        /// <summary>
        /// READ CAPACITY(10), opcode 0x25. The first four bytes are the last logical block address,
        /// big-endian, and adding 1 gives the block count. Returns 0 when the send fails.
        /// </summary>
        public static uint S1_CardSize(SafeFileHandle UsbHandle)
        {
            uint len;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0x25;
            cmdData.DataLength = 8;
            cmdData.DataBuf = new byte[8];
            if (!SendCmd(cmdData, DataIn))
            {
                len = 0;
            }
            else
            {
                // The shifts are done in int. For example, 00 00 0F FF gives 4095+1 = 4096. A
                // first byte of 0x80 or more makes the sum negative, and Convert.ToUInt32 then
                // throws OverflowException; FF FF FF FF sums to exactly 0. Bytes 4 to 7 are not
                // read.
                len = Convert.ToUInt32((cmdData.DataBuf[0] << 24) + (cmdData.DataBuf[1] << 16) + (cmdData.DataBuf[2] << 8) + cmdData.DataBuf[3] + 1);
            }
            return len;
        }

        /// <summary>
        /// One-sector read via 0xEE/0x0F, with byte 14 explicitly 0.
        /// </summary>
        public static bool GetFWVerision(SafeFileHandle UsbHandle, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x0F;
            cmdData.CmdBuf[14] = 0x00;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }
        /// <summary>
        /// Reads a sector through the C1 DF family with byte 3 set to 0x0A; ShowSettingInfo uses
        /// the same prefix with byte 3 at zero.
        /// </summary>
        public static bool GetStatus(SafeFileHandle UsbHandle, ref byte Status, bool NoClock)
        {
            int len = ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xDF;
            cmdData.CmdBuf[3] = 0x0A;
            cmdData.CmdBuf[11] = 0x01;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            // Only byte 0 of the 512 bytes is returned; on failure Status keeps the caller's
            // value.
            Status = cmdData.DataBuf[0];
            return true;
        }
        /// <summary>
        /// Reads one sector with 0xEE/0x09 and returns only byte 34; Status is untouched on
        /// failure.
        /// </summary>
        public static bool ReadUIDSetting(SafeFileHandle UsbHandle, ref byte Status, bool NoClock)
        {
            int len = ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x09;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Status = cmdData.DataBuf[34];
            return true;
        }
        /// <summary>
        /// The caller supplies no data; the payload is a 512-byte sector with every byte 0xFF.
        /// WriteUID_MCP and TM_WriteUIDPara send the same fill under other opcodes.
        /// </summary>
        public static bool WriteUIDPara(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x88;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            byte[] TmpBuf = new byte[ONE_SECTOR_SIZE];
            // Fills every byte of the sector with 0xFF, not zero.
            for (int i = 0; i < TmpBuf.Length; i++)
            {
                TmpBuf[i] = 0xFF;
            }
            cmdData.DataBuf = TmpBuf;
            return SendCmd(cmdData, DataOut);
        }
        /// <summary>
        /// Opcode byte 1 is 0x85, shared with WriteBackupAddr, WriteXROMAesKey, WriteXROMImagePage
        /// and WriteOTPData, but byte 3 is left at zero here. DataLength is 512 whatever Buf's
        /// length.
        /// </summary>
        public static bool WriteUID(SafeFileHandle UsbHandle, byte[] Buf, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x85;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }
        /// <summary>
        /// Shares bytes 1 to 5 with SetWriteUID. Byte 6 is 0x88, the byte-1 opcode WriteUIDPara
        /// uses.
        /// </summary>
        public static bool SetWriteUIDPara(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x70;
            cmdData.CmdBuf[4] = 0xF0;
            cmdData.CmdBuf[5] = 0x0F;
            cmdData.CmdBuf[6] = 0x88;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = 0;
            return SendCmd(cmdData, NoData);
        }
        /// <summary>
        /// Same as SetWriteUIDPara except that byte 6 is 0x85, the byte-1 opcode WriteUID uses.
        /// </summary>
        public static bool SetWriteUID(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x70;
            cmdData.CmdBuf[4] = 0xF0;
            cmdData.CmdBuf[5] = 0x0F;
            cmdData.CmdBuf[6] = 0x85;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = 0;
            return SendCmd(cmdData, NoData);
        }
        /// <summary>
        /// Reads a full sector but copies only Buf.Length bytes into the caller's array. Buf must
        /// be non-null and no longer than 512 bytes, or Array.Copy throws.
        /// </summary>
        public static bool ReadUID(SafeFileHandle UsbHandle, ref byte[] Buf, bool NoClock)
        {
            int len = ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xC6;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Array.Copy(cmdData.DataBuf, Buf, Buf.Length);
            return true;
        }
        /// <summary>
        /// Bytes 2, 4 and 14 are set to zero, which is already their value. The command is
        /// 0xEE/0x69 with 0xF7 in byte 3 and no data.
        /// </summary>
        public static bool FollowMP(SafeFileHandle UsbHandle)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x69;
            cmdData.CmdBuf[2] = 0x00;
            cmdData.CmdBuf[3] = 0xF7;
            cmdData.CmdBuf[4] = 0;
            cmdData.CmdBuf[14] = 0;
            return SendCmd(cmdData, NoData);
        }
        /// <summary>
        /// Same 0xFF-filled one-sector write as WriteUIDPara, but with byte 1 set to 0x86.
        /// </summary>
        public static bool WriteUID_MCP(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x86;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            byte[] TmpBuf = new byte[ONE_SECTOR_SIZE];
            for (int i = 0; i < TmpBuf.Length; i++)
            {
                TmpBuf[i] = 0xFF;
            }
            cmdData.DataBuf = TmpBuf;
            return SendCmd(cmdData, DataOut);
        }
        /// <summary>
        /// Reads one sector and returns byte 0 as PageCnt and byte 1 as BackUpData. Both keep the
        /// caller's values on failure.
        /// </summary>
        public static bool ReadISPPageNo(SafeFileHandle UsbHandle, ref byte PageCnt, ref byte BackUpData)
        {
            int len = ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xDF;
            cmdData.CmdBuf[3] = 0x10;
            cmdData.CmdBuf[4] = 0x60;
            cmdData.CmdBuf[5] = 0x07;
            cmdData.CmdBuf[11] = 0x01;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];
            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            PageCnt = cmdData.DataBuf[0];
            BackUpData = cmdData.DataBuf[1];
            return true;
        }
        /// <summary>
        /// Bytes 2 to 4 match ReadISPPageNo, and byte 5 is 0x08 instead of 0x07. The count is
        /// BackUpData*8 sectors.
        /// </summary>
        public static bool ReadISPBackUpData(SafeFileHandle UsbHandle, byte BackUpData, ref byte[] Buf)
        {
            // For example, BackUpData 2 gives 16 sectors, or 8192 bytes, and byte 11 becomes 16.
            // BackUpData 0 gives an empty transfer.
            int len = BackUpData * 8 * ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xDF;
            cmdData.CmdBuf[3] = 0x10;
            cmdData.CmdBuf[4] = 0x60;
            cmdData.CmdBuf[5] = 0x08;
            cmdData.CmdBuf[6] = BackUpData;
            // Convert.ToByte throws OverflowException once BackUpData*8 reaches 256, that is, for
            // BackUpData of 32 or more.
            cmdData.CmdBuf[11] = Convert.ToByte(BackUpData * 8);
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];
            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            // Copies Buf.Length bytes from the response, so Buf must be caller-allocated and no
            // longer than BackUpData*4096 bytes, or ArgumentException is thrown.
            Array.Copy(cmdData.DataBuf, Buf, Buf.Length);
            return true;
        }
        /// <summary>
        /// Sends the C1 C5 command with bytes 3 and 4 at zero and byte 14 at 0x10. That equals
        /// S1_RefreshRB(h, 0, 0) and S1_RefreshTB(h, 0).
        /// </summary>
        public static bool S1_Refresh(SafeFileHandle UsbHandle)
        { //背景Refresh
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xC5;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = 0;

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Same command as S1_Refresh with RBCount in byte 3 and ReadTime in byte 4, each a raw
        /// byte.
        /// </summary>
        public static bool S1_RefreshRB(SafeFileHandle UsbHandle, byte RBCount, byte ReadTime)
        { //RB Refresh
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xC5;
            cmdData.CmdBuf[3] = RBCount;
            cmdData.CmdBuf[4] = ReadTime;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = 0;

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Same command with a 16-bit Timer written big-endian into bytes 3 and 4; 0x012C becomes
        /// 0x01, 0x2C.
        /// </summary>
        public static bool S1_RefreshTB(SafeFileHandle UsbHandle, UInt16 Timer)
        { //TB24 Refresh
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xC5;
            cmdData.CmdBuf[3] = Convert.ToByte(Timer >> 8 & 0xFF);
            cmdData.CmdBuf[4] = Convert.ToByte(Timer & 0xFF);
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = 0;

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// READ(10) layout. Addr goes big-endian into bytes 2 to 5, so 0x00012345 becomes 00 01 23
        /// 45. Only byte 8 of the transfer length is set and byte 7 stays zero, so at most 255
        /// blocks. Len 12 requests 6144 bytes; Len 0 requests none.
        /// </summary>
        public static bool ReadBuffer(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len, bool NoClock)//Mp & Test 皆为6KB
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0x28;
            cmdData.CmdBuf[2] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[8] = Len; //XferLength
            // Byte 14 lies past the 10 bytes of READ(10) and carries NoClock.
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// Same READ(10) block as ReadBuffer, except byte 13 is 1 and byte 14 is left at zero.
        /// </summary>
        public static bool ReadBuffer_BackUp(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0x28;
            cmdData.CmdBuf[2] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[8] = Len; //XferLength
            cmdData.CmdBuf[13] = 0x01;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// Byte 0 is 0xED and byte 1 holds 0x28, the READ(10) opcode value. The address stays in
        /// bytes 2 to 5, and Start and End go into bytes 13 and 14, where ReadBuffer places
        /// NoClock.
        /// </summary>
        public static bool ReadLong(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len, byte Start, byte End)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xED;
            cmdData.CmdBuf[1] = 0x28;
            cmdData.CmdBuf[2] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[8] = Len; //XferLength
            cmdData.CmdBuf[13] = Start;
            cmdData.CmdBuf[14] = End;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// READ(10) with a 16-bit DelayTime written big-endian into bytes 11 and 12. Every masked
        /// value fits in a byte, so Convert.ToByte cannot throw here.
        /// </summary>
        public static bool ReadDelay(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len, UInt16 DelayTime)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0x28;
            cmdData.CmdBuf[2] = Convert.ToByte(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = Convert.ToByte(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = Convert.ToByte(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = Convert.ToByte(Addr & 0xFF);
            cmdData.CmdBuf[8] = Len; //XferLength
            cmdData.CmdBuf[11] = Convert.ToByte(DelayTime >> 8 & 0xFF);
            cmdData.CmdBuf[12] = Convert.ToByte(DelayTime & 0xFF);
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// WRITE(10), opcode 0x2A, with the same address layout as ReadBuffer. PowerOff is a flag
        /// in byte 10 and OffTime is 16 bits in bytes 11 and 12. Len*512 is the transfer size, and
        /// the caller's Buf is the payload.
        /// </summary>
        public static bool WriteBuffer(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len, bool PowerOff, UInt16 OffTime)//Mp & Test 皆为6KB
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0x2A;
            cmdData.CmdBuf[2] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[8] = (byte)(Len & 0xFF); //XferLength
            cmdData.CmdBuf[10] = (byte)(PowerOff ? 0x01 : 0x00);
            cmdData.CmdBuf[11] = (byte)(OffTime >> 8 & 0xFF);
            cmdData.CmdBuf[12] = (byte)(OffTime & 0xFF);
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Byte 0 is 0xED and byte 1 holds 0x2A. TotalLen goes into bytes 6 and 7, AA into 9 and
        /// 10, OffTime into 11 and 12, and Start into 13. Len is not written to the CDB and only
        /// sizes the transfer, so Len 4 sends 2048 bytes.
        /// </summary>
        public static bool WriteLong(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, UInt16 TotalLen, UInt16 AA, UInt16 OffTime, byte Start, byte Len)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xED;
            cmdData.CmdBuf[1] = 0x2A;
            cmdData.CmdBuf[2] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[6] = (byte)(TotalLen >> 8 & 0xFF);
            cmdData.CmdBuf[7] = (byte)(TotalLen & 0xFF); //XferLength
            cmdData.CmdBuf[9] = (byte)(AA >> 8 & 0xFF);
            cmdData.CmdBuf[10] = (byte)(AA & 0xFF);
            cmdData.CmdBuf[11] = (byte)(OffTime >> 8 & 0xFF);
            cmdData.CmdBuf[12] = (byte)(OffTime & 0xFF);
            cmdData.CmdBuf[13] = Start;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// WRITE(10) with RBCount, ReadTime and WriteTime as raw bytes in bytes 9 to 11, after the
        /// transfer length in byte 8.
        /// </summary>
        public static bool WriteRB(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len, byte RBCount, byte ReadTime, byte WriteTime)//Mp & Test 皆为6KB
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0x2A;
            cmdData.CmdBuf[2] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[8] = Len; //XferLength
            cmdData.CmdBuf[9] = RBCount;
            cmdData.CmdBuf[10] = ReadTime;
            cmdData.CmdBuf[11] = WriteTime;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Byte 2 holds the marker 0x01, which moves the address one byte later, into bytes 3 to 6.
        /// Len goes in byte 8, but the transfer is fixed at one sector.
        /// </summary>
        public static bool WriteCmd_Set(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xED;
            cmdData.CmdBuf[1] = 0x2A;
            cmdData.CmdBuf[2] = 0x01;
            cmdData.CmdBuf[3] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[6] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[7] = 0x00;
            cmdData.CmdBuf[8] = Len; //XferLength
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Same 0xED/0x2A prefix as WriteCmd_Set, with marker 0x00 in byte 2 and no address or
        /// length; it sends one sector of the caller's data.
        /// </summary>
        public static bool WriteCmd_Data(SafeFileHandle UsbHandle, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xED;
            cmdData.CmdBuf[1] = 0x2A;
            cmdData.CmdBuf[2] = 0x00;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Uses opcode 0xF0 and a 4-byte read. The result is the 24-bit big-endian value in bytes 1
        /// to 3; byte 0 is ignored.
        /// </summary>
        public static uint GetWriteTime(SafeFileHandle UsbHandle)
        {
            uint Len;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xF0;
            cmdData.DataLength = 4;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            if (!SendCmd(cmdData, DataIn))
            {
                Len = 0;

            }
            else
            {
                // For example, 00 01 86 A0 gives 100000. The value is at most 0xFFFFFF, so the
                // conversion cannot throw. A failed send also returns 0.
                Len = Convert.ToUInt32((cmdData.DataBuf[1] << 16) + (cmdData.DataBuf[2] << 8) + cmdData.DataBuf[3]);
            }
            return Len;
        }

        /// <summary>
        /// Sends 0xEE/0xC3 with the address in bytes 2 to 5 and the sector count in byte 9. Len*512
        /// bytes of Buf are sent.
        /// </summary>
        public static bool WriteImage(SafeFileHandle UsbHandle, Byte[] Buf, uint Addr, Byte Len, bool Security, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC3;
            cmdData.CmdBuf[2] = Convert.ToByte(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = Convert.ToByte(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = Convert.ToByte(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = Convert.ToByte(Addr & 0xFF);
            cmdData.CmdBuf[9] = Convert.ToByte(Len & 0xFF);
            // Security takes precedence: when it is true byte 14 is 0x20 whatever NoClock is;
            // otherwise NoClock selects 0x01 or 0x00.
            cmdData.CmdBuf[14] = Convert.ToByte(Security ? 0x20 : NoClock ? 0x01 : 0x00);
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[Len * ONE_SECTOR_SIZE];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// TotalLen goes big-endian into bytes 6 to 9, so 0x00030000 becomes 00 03 00 00. NoClock
        /// sits in byte 10 rather than 14, and Start in byte 13. Len only sizes the transfer.
        /// </summary>
        public static bool WriteImageLong(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, uint TotalLen, byte Start, byte Len, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xED;
            cmdData.CmdBuf[1] = 0x2A;
            cmdData.CmdBuf[2] = (byte)(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(Addr & 0xFF);
            cmdData.CmdBuf[6] = (byte)(TotalLen >> 24 & 0xFF);
            cmdData.CmdBuf[7] = (byte)(TotalLen >> 16 & 0xFF);
            cmdData.CmdBuf[8] = (byte)(TotalLen >> 8 & 0xFF);
            cmdData.CmdBuf[9] = (byte)(TotalLen & 0xFF);
            cmdData.CmdBuf[10] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.CmdBuf[13] = Start;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Same CDB as ResetTestMode except byte 2, which is 1 here and 0 there.
        /// </summary>
        public static bool ResetCmd(SafeFileHandle UsbHandle)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xA0;
            cmdData.CmdBuf[2] = 0x01; //Enable Command
            return SendCmd(cmdData, NoData);
        }

        public static bool ResetTestMode(SafeFileHandle UsbHandle)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xA0;
            cmdData.CmdBuf[2] = 0x00; //Disable Command
            return SendCmd(cmdData, NoData);
        }
        #endregion

        #region Physical作动

        /// <summary>
        /// Only the low 16 bits of Blk are sent, in bytes 3 and 4, and byte 2 stays zero. Blk
        /// 0x12345 goes out as 0x23, 0x45.
        /// </summary>
        public static bool SetPhysicalRead(SafeFileHandle UsbHandle, uint Blk)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x65;
            cmdData.CmdBuf[3] = (byte)(Blk >> 8 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Blk & 0xFF);

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Reads PageLen sectors starting at the 16-bit PageAddr. The CDB holds no block number;
        /// PhysicalBlkPageRead sends SetPhysicalRead first.
        /// </summary>
        public static bool PhysicalRead(SafeFileHandle UsbHandle, UInt16 PageAddr, byte PageLen, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x01;
            cmdData.CmdBuf[2] = (byte)(PageAddr >> 8 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(PageAddr & 0xFF);
            cmdData.CmdBuf[4] = PageLen;
            cmdData.DataLength = PageLen * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new Byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;

            return true;
        }

        /// <summary>
        /// Selects the block and then reads pages, in that order. It returns false at the first
        /// failed step, and buf is changed only when the read succeeds.
        /// </summary>
        public static bool PhysicalBlkPageRead(SafeFileHandle UsbHandle, UInt32 Blk, UInt16 PageAddr, byte PageLen, ref byte[] buf)
        {
            if (!SetPhysicalRead(UsbHandle, Blk))
            {
                return false;
            }
            if (!PhysicalRead(UsbHandle, PageAddr, PageLen, ref buf))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region Enable/Disbale ECC Error Inject
        //Ecc Info
        public static bool AddEccInPhy(SafeFileHandle UsbHandle, bool BlkMode, int BlkNo, byte PageNo, byte BitNo, ref string Mes)
        {
            // Sends the mode, page and bit setting first, then the block number. Mes is written
            // only on failure, naming the step that failed; on success it keeps the caller's
            // value.
            if (!SetEccPhy(UsbHandle, BlkMode, PageNo, BitNo))
            {
                Mes = "Set Ecc Mode Fail";
                return false;
            }
            if (!SetPhyBlk(UsbHandle, BlkNo))
            {
                Mes = "Set Ecc Block Fail";
                return false;
            }
            return true;
        }

        /// <summary>
        /// BlkMode selects page or block mode in byte 4 and BitNo goes in byte 5. In block mode
        /// byte 6 is forced to 0 and PageNo is ignored.
        /// </summary>
        public static bool SetEccPhy(SafeFileHandle UsbHandle, bool BlkMode, byte PageNo, byte BitNo)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x80;
            cmdData.CmdBuf[4] = (byte)(BlkMode ? 0x01 : 0x00); //0:Page 1:Block
            cmdData.CmdBuf[5] = BitNo; //0:0 bit 1:1 bit 2:2 bit Error
            cmdData.CmdBuf[6] = (byte)(BlkMode ? 0x00 : PageNo); //0~63 Page Mode,0~253Block Mode
            cmdData.CmdBuf[14] = 0x10;

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// BlkNo goes into bytes 4 to 6 as 24 bits, so 1000 becomes 00 03 E8 and higher bits are
        /// dropped. Bytes 1 to 3 match SetScramble and SetScanCount; those differ in bytes 4 onward
        /// and byte 14.
        /// </summary>
        public static bool SetPhyBlk(SafeFileHandle UsbHandle, int BlkNo)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x81;
            cmdData.CmdBuf[4] = (byte)(BlkNo >> 16 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(BlkNo >> 8 & 0xFF);
            cmdData.CmdBuf[6] = (byte)(BlkNo & 0xFF);
            cmdData.CmdBuf[14] = 0x10;

            return SendCmd(cmdData, NoData);
        }


        //Ecc Info
        public static bool AddEccInLog(SafeFileHandle UsbHandle, bool BlkMode, int LBA, byte BitNo, ref string Mes)
        {
            // Same two-step order as AddEccInPhy, using the logical-address variants. Mes is set
            // only when a step fails.
            if (!SetEccLog(UsbHandle, BlkMode, BitNo))
            {
                Mes = "Set Ecc Mode Fail";
                return false;
            }
            if (!SetLogBlk(UsbHandle, LBA))
            {
                Mes = "Set Ecc Block Fail";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like SetEccPhy but with subcommand 0x70 and no page byte.
        /// </summary>
        public static bool SetEccLog(SafeFileHandle UsbHandle, bool BlkMode, byte BitNo)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x70;
            cmdData.CmdBuf[4] = (byte)(BlkMode ? 0x01 : 0x00); //0:Page 1:Block
            cmdData.CmdBuf[5] = BitNo; //0:0 bit 1:1 bit 2:2 bit Error
            cmdData.CmdBuf[14] = 0x10;

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Same 24-bit layout as SetPhyBlk under subcommand 0x71.
        /// </summary>
        public static bool SetLogBlk(SafeFileHandle UsbHandle, int LBA)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x71;
            cmdData.CmdBuf[4] = (byte)(LBA >> 16 & 0xFF);
            cmdData.CmdBuf[5] = (byte)(LBA >> 8 & 0xFF);
            cmdData.CmdBuf[6] = (byte)(LBA & 0xFF);
            cmdData.CmdBuf[14] = 0x10;

            return SendCmd(cmdData, NoData);
        }
        #endregion

        #region ISP
        /// <summary>
        /// TargetAddr goes big-endian into bytes 2 and 3, and one sector is read back.
        /// </summary>
        public static bool ReadRamData(SafeFileHandle UsbHandle, UInt16 TargetAddr, ref byte[] Buf)
        {
            int len = ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x05;
            cmdData.CmdBuf[2] = (byte)(TargetAddr >> 8 & 0xFF);
            cmdData.CmdBuf[3] = (byte)(TargetAddr & 0xFF);
            cmdData.CmdBuf[14] = 0x00;
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// The whole Buf is sent, and the sector count in byte 3 is len/512 rounded down.
        /// </summary>
        public static bool WriteRamCode(SafeFileHandle UsbHandle, ref byte[] Buf, byte TargetAddr, bool NoClock)
        {
            int len = Buf.Length;
            // For example, 1536 bytes give 3 and 1000 bytes give 1, even though all 1000 bytes are
            // sent. In the default unchecked context the byte cast keeps only the low 8 bits, so
            // 131072 bytes give 0.
            byte CodeLen = (byte)(len / ONE_SECTOR_SIZE);
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x81;
            cmdData.CmdBuf[2] = TargetAddr;
            cmdData.CmdBuf[3] = CodeLen;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Subcommand C1 D5 66 with TargetAddr in byte 5 and 0x00 in byte 6. JumpSettingFlow sends
        /// the same bytes with 0x02 in byte 6.
        /// </summary>
        public static bool JumpToRam(SafeFileHandle UsbHandle, byte TargetAddr, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x66;
            cmdData.CmdBuf[4] = 0x00;
            cmdData.CmdBuf[5] = TargetAddr;
            cmdData.CmdBuf[6] = 0x00;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Sends opcode 0x66 in byte 1 with the address and function index in bytes 2 and 3, and no
        /// data.
        /// </summary>
        public static bool RunRamFunc(SafeFileHandle UsbHandle, byte Addr, byte function, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x66;
            cmdData.CmdBuf[2] = Addr;
            cmdData.CmdBuf[3] = function;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }
        #endregion

        #region 动态加密

        /// <summary>
        /// All bytes are fixed except byte 14, which carries NoClock.
        /// </summary>
        public static bool JumpToRom(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0xCC;
            cmdData.CmdBuf[4] = 0x55;
            cmdData.CmdBuf[5] = 0xAA;
            cmdData.CmdBuf[6] = 0xFF;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Only the low 16 bits of RamAddr are sent, in bytes 2 and 3. One sector of Buf is
        /// transferred.
        /// </summary>
        public static bool SetFlashParam(SafeFileHandle UsbHandle, uint RamAddr, byte[] Buf, bool NoClock)
        {
            int len = ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x84;
            cmdData.CmdBuf[2] = Convert.ToByte((RamAddr >> 8) & 0xFF);
            cmdData.CmdBuf[3] = Convert.ToByte(RamAddr & 0xFF);
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// The transfer is exactly Buf.Length bytes, and byte 5 gives that length in whole sectors.
        /// For example, 1024 bytes give 2. Convert.ToByte throws once Buf reaches 256 sectors.
        /// </summary>
        public static bool DumpCertCode(SafeFileHandle UsbHandle, byte RamAddr, byte[] Buf, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x89;
            cmdData.CmdBuf[2] = 0x60;
            cmdData.CmdBuf[3] = 0x05;
            cmdData.CmdBuf[4] = RamAddr;
            cmdData.CmdBuf[5] = Convert.ToByte(Buf.Length / ONE_SECTOR_SIZE);
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = Buf.Length;
            cmdData.DataBuf = new byte[Buf.Length];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Part of the 0x85 family with 0x07 in byte 3, the FromXROM flag in byte 4, and byte 11
        /// set to 1 for a one-sector payload.
        /// </summary>
        public static bool WriteBackupAddr(SafeFileHandle UsbHandle, byte Addr, ref byte[] Buf, bool FromXROM, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x85;
            cmdData.CmdBuf[2] = Addr;
            cmdData.CmdBuf[3] = 0x07;
            cmdData.CmdBuf[4] = Convert.ToByte(FromXROM ? 0x01 : 0x00);
            cmdData.CmdBuf[11] = 0x01;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Same as WriteBackupAddr with 0x06 in byte 3 and no flag in byte 4.
        /// </summary>
        public static bool WriteXROMAesKey(SafeFileHandle UsbHandle, byte Addr, ref byte[] Buf, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x85;
            cmdData.CmdBuf[2] = Addr;
            cmdData.CmdBuf[3] = 0x06;
            cmdData.CmdBuf[11] = 0x01;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// MX5222 selects the unit size: 2048 bytes when true, 512 otherwise. DataLen 3 therefore
        /// sends 6144 or 1536 bytes of Buf.
        /// </summary>
        public static bool WriteISPCode(SafeFileHandle UsbHandle, bool MX5222, byte DataLen, ref byte[] Buf, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x83;
            cmdData.CmdBuf[2] = DataLen;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);

            if (MX5222)
            {
                cmdData.DataLength = DataLen * 2048;
            }
            else
            {
                cmdData.DataLength = DataLen * ONE_SECTOR_SIZE;
            }
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// MX5222 selects 2048 bytes per unit; otherwise each unit is 4096 bytes, not the 512
        /// WriteISPCode uses. DataLen 3 requests 6144 or 12288 bytes.
        /// </summary>
        public static bool ReadISPCode(SafeFileHandle UsbHandle, bool MX5222, byte ISPIndex, byte DataLen, ref byte[] Buf, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x07;
            cmdData.CmdBuf[2] = DataLen;
            cmdData.CmdBuf[3] = ISPIndex;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            if (MX5222)
            {
                cmdData.DataLength = DataLen * 2048;
            }
            else
            {
                cmdData.DataLength = DataLen * (4 * 1024);
            }
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// Same C1 C5 bytes as S1_Refresh, but byte 14 carries NoClock instead of 0x10.
        /// </summary>
        public static bool PassC5(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xC5;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Differs from PassD56E only in byte 3, 0x6F against 0x6E.
        /// </summary>
        public static bool PassD56F(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x6F;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// C1 D5 6E, the same three bytes MP_SetFeature sends after the 0xDE opcode.
        /// </summary>
        public static bool PassD56E(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x6E;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// bOn goes in byte 4 as 1 or 0, and byte 14 is explicitly 0.
        /// </summary>
        public static bool SetScramble(SafeFileHandle UsbHandle, bool bOn)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x81;
            cmdData.CmdBuf[4] = (byte)(bOn ? 0x01 : 0x00);
            cmdData.CmdBuf[14] = 0x00; //Scramble Only SRAM
            cmdData.DataLength = 0;

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Bytes 4 and 5 are fixed and PageNo goes in byte 6. There is no data phase.
        /// </summary>
        public static bool SetWritePage(SafeFileHandle UsbHandle, byte PageNo)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x7C;
            cmdData.CmdBuf[4] = 0xF5;
            cmdData.CmdBuf[5] = 0x5F;
            cmdData.CmdBuf[6] = PageNo;
            cmdData.CmdBuf[14] = 0x10;

            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Bytes 2 and 3 stay zero, PageNo goes in byte 4 and Len in byte 5. Len*512 bytes of Buf
        /// are sent.
        /// </summary>
        public static bool WriteImagePage(SafeFileHandle UsbHandle, byte PageNo, byte Len, ref byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x8A;
            cmdData.CmdBuf[4] = PageNo;
            cmdData.CmdBuf[5] = Len;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// 0x85 family with 0xA0 in byte 2 and 0x08 in byte 3. The CDB carries no length; the
        /// transfer is the whole of Buf.
        /// </summary>
        public static bool WriteXROMImagePage(SafeFileHandle UsbHandle, byte PageNo, byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x85;
            cmdData.CmdBuf[2] = 0xA0;
            cmdData.CmdBuf[3] = 0x08;
            cmdData.CmdBuf[4] = PageNo;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = Buf.Length;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Same as WriteXROMImagePage with 0x09 in byte 3 and no page number.
        /// </summary>
        public static bool WriteOTPData(SafeFileHandle UsbHandle, byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x85;
            cmdData.CmdBuf[2] = 0xA0;
            cmdData.CmdBuf[3] = 0x09;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = Buf.Length;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Byte 4 stays zero and byte 6 is 0x02; with 0x00 in byte 6 this is the JumpToRam command.
        /// </summary>
        public static bool JumpSettingFlow(SafeFileHandle UsbHandle, byte RamAddr, bool NoClock)
        {
            //EXE IDN code to jump in booting area
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x66;
            cmdData.CmdBuf[5] = RamAddr;
            cmdData.CmdBuf[6] = 0x02;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }
        /// <summary>
        /// ScanCount goes big-endian into bytes 4 and 5, so 1000 becomes 0x03, 0xE8. A ushort
        /// shifted right by 8 never exceeds 255, so Convert.ToByte cannot throw.
        /// </summary>
        public static bool SetScanCount(SafeFileHandle UsbHandle, UInt16 ScanCount, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x81;
            cmdData.CmdBuf[4] = Convert.ToByte(ScanCount >> 8);
            cmdData.CmdBuf[5] = Convert.ToByte(ScanCount & 0xFF);
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// C1 DF with bytes 3 onward at zero. GetStatus uses the same prefix with byte 3 set to
        /// 0x0A.
        /// </summary>
        public static bool ShowSettingInfo(SafeFileHandle UsbHandle, ref byte[] Buf, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xDF;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        /// <summary>
        /// No data, only NoClock in byte 14.
        /// </summary>
        public static bool ExitSettingFlow(SafeFileHandle UsbHandle, bool NoClock)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x83;
            cmdData.CmdBuf[14] = Convert.ToByte(NoClock ? 0x01 : 0x00);
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Same bytes 1 to 3 as DumpCertCode, with byte 4 fixed at 0x03 and byte 14 left at zero.
        /// It has the same 256-sector limit in byte 5.
        /// </summary>
        public static bool SetBackUpAddr(SafeFileHandle UsbHandle, byte[] Buf)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0x89;
            cmdData.CmdBuf[2] = 0x60;
            cmdData.CmdBuf[3] = 0x05;
            cmdData.CmdBuf[4] = 0x03;
            cmdData.CmdBuf[5] = Convert.ToByte(Buf.Length / ONE_SECTOR_SIZE);
            cmdData.DataLength = Buf.Length;
            cmdData.DataBuf = new byte[Buf.Length];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        /// <summary>
        /// Passes a caller-built CDB through. Type uses the DataIn, DataOut and NoData numbers, and
        /// for a data phase its size comes from Data.Length.
        /// </summary>
        public static bool SCSICMD(SafeFileHandle UsbHandle, byte[] CMD, ref byte[] Data, byte Type)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            // A CMD longer than 16 bytes makes Array.Copy throw; a shorter one leaves the
            // remaining CDB bytes zero.
            Array.Copy(CMD, cmdData.CmdBuf, CMD.Length);
            if (Type == 2)
            {
                // For a NoData command, Data is set to null before sending, whatever the result.
                Data = null;
                return SendCmd(cmdData, NoData);
            }
            else if (Type == 1)
            {
                // Data only sets the size of the request; on success it is replaced by the
                // returned array. A null Data throws NullReferenceException here.
                cmdData.DataLength = Data.Length;
                cmdData.DataBuf = new byte[Data.Length];
                if (!SendCmd(cmdData, DataIn))
                {
                    return false;
                }
                Data = cmdData.DataBuf;
                return true;
            }
            else if (Type == 0)
            {
                // Sends the caller's Data, using its own length.
                cmdData.DataLength = Data.Length;
                cmdData.DataBuf = new byte[Data.Length];
                cmdData.DataBuf = Data;
                return SendCmd(cmdData, DataOut);
            }
            // Any Type other than 0, 1 or 2 returns false and sends nothing.
            return false;
        }
        #endregion

        /// <summary>
        /// TargetAddr goes in byte 4. Byte 14 is fixed at 0x01, the value other helpers write when
        /// NoClock is true.
        /// </summary>
        public static bool WriteToSRam(SafeFileHandle UsbHandle, byte TargetAddr)
        {
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0xA1;
            cmdData.CmdBuf[4] = TargetAddr;
            cmdData.CmdBuf[5] = 0x02;
            cmdData.CmdBuf[6] = 0x00;
            cmdData.CmdBuf[14] = 0x01;
            return SendCmd(cmdData, NoData);
        }

        /// <summary>
        /// Len is written to both byte 4 and byte 11 and sizes the read, so Len 4 returns 2048
        /// bytes.
        /// </summary>
        public static bool ReadSRAM(SafeFileHandle UsbHandle, byte Len, ref byte[] Buf)
        {
            int len = Len * ONE_SECTOR_SIZE;
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xEE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xDF;
            cmdData.CmdBuf[3] = 0x21;
            cmdData.CmdBuf[4] = Len;
            cmdData.CmdBuf[11] = Len;
            cmdData.DataLength = len;
            cmdData.DataBuf = new byte[len];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        #region MPTool Vendor Command
        //0xED:read ISPfrom MP.bin/ReadIDFeature
        public static bool MP_ReadFlashID(SafeFileHandle UsbHandle, byte IOSetting, ref byte[] Buf)
        {
            // 0xDE/0x02 with IOSetting in byte 2 and a one-sector read.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x02;
            cmdData.CmdBuf[2] = IOSetting;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            // The 100 ms pause happens only after a successful read; a failure returns without
            // waiting.
            System.Threading.Thread.Sleep(100);
            return true;
        }

        //0xEE:Erase Blk/EraseBlk
        public static bool MP_ErasePhyBlk(SafeFileHandle UsbHandle, byte type, int blkNum)
        {
            // type goes in byte 2 and only the low 16 bits of blkNum follow, so 500 becomes 0x01,
            // 0xF4.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x61;
            cmdData.CmdBuf[2] = type;
            cmdData.CmdBuf[3] = (byte)(blkNum >> 8);
            cmdData.CmdBuf[4] = (byte)(blkNum);
            cmdData.DataLength = 0;
            return SendCmd(cmdData, NoData);
        }

        //0xF6:Chang RAM Address/I2C Master Write
        public static bool MP_SetRAMAddr(SafeFileHandle UsbHandle, byte BufNo, UInt16 Offset)
        {
            // BufNo goes in byte 2 and the 16-bit Offset big-endian in bytes 3 and 4. There is no
            // data.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x6A;
            cmdData.CmdBuf[2] = BufNo;
            cmdData.CmdBuf[3] = (byte)(Offset >> 8 & 0xFF);
            cmdData.CmdBuf[4] = (byte)(Offset & 0xFF);
            return SendCmd(cmdData, NoData);
        }

        //0xFC:Write Information Table/I2C Master Read
        public static bool MP_WrInfoTable(SafeFileHandle UsbHandle, byte[] BufData)
        {
            // Sends all of BufData; the CDB carries no length.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x84;
            cmdData.DataLength = BufData.Length;
            cmdData.DataBuf = new byte[BufData.Length];
            cmdData.DataBuf = BufData;
            return SendCmd(cmdData, DataOut);
        }

        //0xEC:Read Boot Code/I2C Master WrRd
        public static bool ReadInfoTable(SafeFileHandle UsbHandle, ref byte[] BufData)
        {
            // Reads one sector with 0xDE/0x04 and returns it on success.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x04;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            BufData = cmdData.DataBuf;
            return true;
        }

        //0xE7:Write RAM Code/I2C AD Write
        public static bool MP_WrMPCode(SafeFileHandle UsbHandle, byte[] RamCode, byte IspBufNo, bool NoClock)
        {
            // Sector count rounded up: 1000 bytes give 1511/512 = 2, 1024 give 2 and 1025 give 3.
            // The transfer is exactly RamCode.Length bytes, after a 100 ms pause.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x81;
            cmdData.CmdBuf[2] = IspBufNo;
            cmdData.CmdBuf[3] = (byte)((RamCode.Length + 511) / ONE_SECTOR_SIZE);
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = RamCode.Length;
            cmdData.DataBuf = new byte[RamCode.Length];
            cmdData.DataBuf = RamCode;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, DataOut);
        }

        //0xE6:Write RAM Cod/I2C AD Read
        public static bool MP_WrRAMCode(SafeFileHandle UsbHandle, byte IspBufNo, byte[] Buf)
        {
            // Rounds up like MP_WrMPCode. DataLength, though, is the rounded size: a 1000-byte Buf
            // gives PageLen 2 and a length of 1024. Byte 14 stays zero.
            byte PageLen = (byte)((Buf.Length + ONE_SECTOR_SIZE - 1) / ONE_SECTOR_SIZE);

            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x81;
            cmdData.CmdBuf[2] = IspBufNo;
            cmdData.CmdBuf[3] = PageLen;
            cmdData.DataLength = PageLen * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Buf;
            return SendCmd(cmdData, DataOut);
        }

        //0xE9:Jump to RAM Code/I2C AD Mix
        public static bool MP_JumpToRAMCode(SafeFileHandle UsbHandle, byte BankNo, byte FuncIndex, byte IspBufNo, bool NoClock)
        {
            // Bank, function index and buffer number go in bytes 2 to 4. The 100 ms pause comes
            // before the send.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x67;
            cmdData.CmdBuf[2] = BankNo;
            cmdData.CmdBuf[3] = FuncIndex;
            cmdData.CmdBuf[4] = IspBufNo;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //0xEB:Read Error Message/
        public static bool MP_ReadMPErrorCode(SafeFileHandle UsbHandle, ref byte Status, bool NoClock)
        {
            // Reads one sector with 0xDE/0x08 and returns only byte 0. The 100 ms pause happens
            // only after a successful send.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x08;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            System.Threading.Thread.Sleep(100);
            Status = cmdData.DataBuf[0];
            return true;
        }

        //0xE3:Write ISP Code/I2C WrBuf
        public static bool MP_WrISPCode(SafeFileHandle UsbHandle, byte[] WriteISPCode, byte PageNo, bool NoClock)
        {
            // PageNo goes in byte 2 and the rounded-up sector count in byte 3. The exact array
            // length is transferred after a 100 ms pause.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x83;
            cmdData.CmdBuf[2] = PageNo;
            cmdData.CmdBuf[3] = (byte)((WriteISPCode.Length + 511) / ONE_SECTOR_SIZE);
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = WriteISPCode.Length;
            cmdData.DataBuf = new byte[WriteISPCode.Length];
            cmdData.DataBuf = WriteISPCode;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, DataOut);
        }

        //0xE5:Read ISP Code/I2C RdBuf
        public static bool MP_ReadISPCode(SafeFileHandle UsbHandle, byte ISPIndex, byte DataLen, byte PageNo, ref byte[] ReadISPCode, bool NoClock)
        {
            // DataLen sectors are read, with ISPIndex in byte 3 and PageNo in byte 4. The result
            // is handed over after a 100 ms pause that follows only a successful read.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x05;
            cmdData.CmdBuf[2] = DataLen;
            cmdData.CmdBuf[3] = ISPIndex;
            cmdData.CmdBuf[4] = PageNo;
            cmdData.DataLength = DataLen * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            System.Threading.Thread.Sleep(100);
            ReadISPCode = cmdData.DataBuf;
            return true;
        }

        //0xE1:T1 Write Image/Backup Image
        public static bool MP_WriteT1ImageBackupImage(SafeFileHandle UsbHandle, bool ChgKey, byte PageNo, byte[] Buf)
        {
            // Byte 2 stays zero, ChgKey goes in byte 3, PageNo in byte 4, and the rounded-up
            // sector count in byte 5. All of Buf is sent.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x87;
            cmdData.CmdBuf[3] = (byte)(ChgKey ? 0x01 : 0x00);
            cmdData.CmdBuf[4] = PageNo;
            cmdData.CmdBuf[5] = (byte)((Buf.Length + 511) / ONE_SECTOR_SIZE);
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = Buf.Length;
            cmdData.DataBuf = new byte[Buf.Length];
            cmdData.DataBuf = Buf;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, DataOut);
        }

        //0xE2:S1 Write Image/Swap Image
        public static bool MP_WriteS1ImagePage(SafeFileHandle UsbHandle, byte PageNo, byte Len, byte[] DataBuf)
        {
            // Len goes into byte 3 as given, while the transfer size comes from DataBuf.Length;
            // nothing here checks that the two agree.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x88;
            cmdData.CmdBuf[2] = PageNo;
            cmdData.CmdBuf[3] = Len;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = DataBuf.Length;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = DataBuf;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, DataOut);
        }

        //0xDF:Get Factory Settting/I2C RdWr Free
        public static bool MP_GetFeature(SafeFileHandle UsbHandle, ref byte feature)
        {
            // Reads one sector and returns byte 0 as feature, then pauses 100 ms; feature is
            // unchanged on failure.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xDF;
            cmdData.CmdBuf[3] = 0x0E;
            cmdData.CmdBuf[4] = 0x00;
            cmdData.CmdBuf[5] = 0x00;
            cmdData.CmdBuf[6] = 0x80;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            feature = cmdData.DataBuf[0];
            System.Threading.Thread.Sleep(100);
            return true;
        }

        //0xE8:Set Boot Area/
        public static bool MP_SetFeature(SafeFileHandle UsbHandle, bool isDDR)
        {
            // isDDR is inverted: true writes 0x00 to byte 5 and false writes 0x01.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0x6E;
            cmdData.CmdBuf[4] = 0x00;
            cmdData.CmdBuf[5] = (byte)(isDDR ? 0x00 : 0x01);
            cmdData.CmdBuf[6] = 0x80;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //F7:Trigger Refresh/DD0 I2C AA Write
        public static bool TM_Refresh(SafeFileHandle UsbHandle, bool NoClock)
        {
            // 0xDE counterpart of PassC5, with a 100 ms pause before sending.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xC5;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //0xF4:Enable Page1 Update/
        public static bool TM_EnablePage1Update(SafeFileHandle UsbHandle, bool NoClock)
        {
            // Sends 0xDE/0x6C with NoClock and no data, after a 100 ms pause.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x6C;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //0xF3:Set AES/
        public static bool TM_SetAES(SafeFileHandle UsbHandle, bool bOn)
        {
            // bOn goes in byte 2; byte 14 stays zero.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x63;
            cmdData.CmdBuf[2] = (byte)(bOn ? 0x01 : 0x00);

            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //F8:Disable Sleep Mode/
        public static bool TM_DisableSleepMode(SafeFileHandle UsbHandle, bool NoClock)
        {
            // Sends 0xDE/0x6D with NoClock and no data, after a 100 ms pause.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x6D;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //0xEA:Read OTP Data/ReadOTPRef
        public static bool TM_ReadOTPData(SafeFileHandle UsbHandle, byte count, ref byte Status, bool NoClock)
        {
            // count indexes the 512-byte response. A byte is at most 255, so the index is always
            // in range.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x07;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            System.Threading.Thread.Sleep(100);
            Status = cmdData.DataBuf[count];
            return true;
        }

        //0xF1:Set UID Para/UIDSetting
        public static bool TM_SetUIDPara(SafeFileHandle UsbHandle, bool NoClock)
        {
            // Differs from TM_SetUID only in byte 1, 0x71 against 0x72.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x71;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //0xF2:Set Write UID/UID
        public static bool TM_SetUID(SafeFileHandle UsbHandle, bool NoClock)
        {
            // Sends 0xDE/0x72 with NoClock and no data.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x72;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //0xF5:Enable Write UID/
        public static bool TM_WriteUIDPara(SafeFileHandle UsbHandle, bool NoClock)
        {
            // Sends the same one-sector 0xFF fill as WriteUIDPara, under 0xDE/0x91, after a 100 ms
            // pause.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x91;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            byte[] TmpBuf = new byte[cmdData.DataLength];
            for (int i = 0; i < TmpBuf.Length; i++)
            {
                TmpBuf[i] = 0xFF;
            }
            cmdData.DataBuf = TmpBuf;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, DataOut);
        }

        //0xF6:Write UID/
        public static bool TM_WriteUID(SafeFileHandle UsbHandle, byte[] UIDData, bool NoClock)
        {
            // DataLength is fixed at 512 whatever UIDData's length, and the caller's array is the
            // payload.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x92;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = UIDData;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, DataOut);
        }

        //0xF8:Read UID/
        public static bool TM_ReadUID(SafeFileHandle UsbHandle, ref byte[] ReadUID, bool NoClock)
        {
            // Same C1 C6 read as ReadUID, but the whole 512-byte array is returned rather than
            // copied into the caller's array.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xC6;
            cmdData.CmdBuf[14] = (byte)(NoClock ? 0x01 : 0x00);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            System.Threading.Thread.Sleep(100);
            ReadUID = cmdData.DataBuf;
            return true;
        }

        //0xE6:Write ISPCode/Write img & CIS
        public static bool TM_WriteImage(SafeFileHandle UsbHandle, byte[] DataBuf, UInt32 Addr, byte Len, bool NoClock)
        {
            // Same address and length layout as WriteImage, but byte 14 is fixed at 0x10 and
            // NoClock is not placed in the CDB.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC3;
            cmdData.CmdBuf[2] = Convert.ToByte(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = Convert.ToByte(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = Convert.ToByte(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = Convert.ToByte(Addr & 0xFF);
            cmdData.CmdBuf[9] = Len;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = DataBuf;
            return SendCmd(cmdData, DataOut);
        }

        //ReadISPCode/Read CIS
        public static bool TM_ReadImage(SafeFileHandle UsbHandle, uint Addr, ref byte[] Buf, byte Len)
        {
            // The address goes in bytes 2 to 5 and the sector count in byte 6. Len*512 bytes are
            // read.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC2;
            cmdData.CmdBuf[2] = Convert.ToByte(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[3] = Convert.ToByte(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[4] = Convert.ToByte(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[5] = Convert.ToByte(Addr & 0xFF);
            cmdData.CmdBuf[6] = Len;
            cmdData.CmdBuf[14] = 0x10;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            Buf = cmdData.DataBuf;
            return true;
        }

        //0xE9bar0:For FPGA Debug Setting
        public static bool SetPhyBlockAddr(SafeFileHandle UsbHandle, uint BlkAddr, byte Mode)
        {
            // BlkAddr is cut to its low 16 bits, and Mode goes in byte 2. The 100 ms pause comes
            // before the send.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x62;
            cmdData.CmdBuf[2] = Mode;
            cmdData.CmdBuf[3] = Convert.ToByte((BlkAddr >> 8) & 0xff);
            cmdData.CmdBuf[4] = Convert.ToByte(BlkAddr & 0xff);
            cmdData.DataLength = 0;
            System.Threading.Thread.Sleep(100);
            return SendCmd(cmdData, NoData);
        }

        //0xE8bar2:Read Block
        public static bool ReadPhyFlash(SafeFileHandle UsbHandle, UInt16 PageAddr, byte Length, ref byte[] Buf)
        {
            // Length comes before the address here: it is in byte 2 and PageAddr in bytes 3 and 4,
            // the reverse of PhysicalRead's order.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x01;
            cmdData.CmdBuf[2] = Length;
            cmdData.CmdBuf[3] = Convert.ToByte(PageAddr >> 8 & 0xFF);
            cmdData.CmdBuf[4] = Convert.ToByte(PageAddr & 0xFF);
            cmdData.DataLength = Length * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];

            if (!SendCmd(cmdData, DataIn))
            {
                return false;
            }
            System.Threading.Thread.Sleep(100);
            Buf = cmdData.DataBuf;
            return true;
        }

        //0xE4bar0:For FPGA Debug Setting
        public static bool SetSFRAddr(SafeFileHandle UsbHandle, Int64 Addr)
        {
            // Only the low 24 bits of Addr are sent, in bytes 2 to 4; each masked value fits in a
            // byte.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x74;
            cmdData.CmdBuf[2] = Convert.ToByte((Addr >> 16) & 0xff);
            cmdData.CmdBuf[3] = Convert.ToByte((Addr >> 8) & 0xff);
            cmdData.CmdBuf[4] = Convert.ToByte(Addr & 0xff);
            cmdData.DataLength = 0;
            return SendCmd(cmdData, NoData);
        }

        //0xE4bar1:For FPGA Debug Setting
        public static bool SetSFR(SafeFileHandle UsbHandle, byte Len, byte[] Data)
        {
            // Len goes in byte 2, but the transfer is fixed at one sector of the caller's Data.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x8D;
            cmdData.CmdBuf[2] = Len;
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = Data;
            return SendCmd(cmdData, DataOut);
        }

        //0x8Fbar0:Modify BackUp Flash Addr For SHW
        public static bool TM_ModifyBckupAdrsForSHW(SafeFileHandle UsbHandle)
        {
            // Fixed subcommand with no data and nothing from the caller.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC1;
            cmdData.CmdBuf[2] = 0xD5;
            cmdData.CmdBuf[3] = 0xCD;
            cmdData.DataLength = 0;
            return SendCmd(cmdData, NoData);
        }

        //0x86bar0:Write Ram Data
        public static bool WrRAMData(SafeFileHandle UsbHandle, UInt16 Len, byte[] Data)
        {
            // Len goes big-endian into bytes 2 and 3 and the transfer is one sector.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0x86;
            cmdData.CmdBuf[2] = (byte)((Len >> 8) & 0xFF);
            cmdData.CmdBuf[3] = (byte)(Len & 0xFF);
            cmdData.DataLength = ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            // Copies Len bytes into a zeroed 512-byte buffer, so Len 16 sends 16 data bytes
            // followed by 496 zeros. Len above 512 or above Data.Length makes Array.Copy throw.
            Array.Copy(Data, cmdData.DataBuf, Len);
            return SendCmd(cmdData, DataOut);
        }

        //0xEAbar0:For Huge Write
        public static bool TM_HugeWriteImage_Start(SafeFileHandle UsbHandle, UInt32 Addr, int Len)
        {
            // The address goes in bytes 3 to 6 and the low 24 bits of Len in bytes 7 to 9, so
            // 0x012345 becomes 01 23 45. Byte 15, the last CDB byte, holds 0x10. There is no data
            // phase.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC6;
            cmdData.CmdBuf[2] = 0x83;
            cmdData.CmdBuf[3] = Convert.ToByte(Addr >> 24 & 0xFF);
            cmdData.CmdBuf[4] = Convert.ToByte(Addr >> 16 & 0xFF);
            cmdData.CmdBuf[5] = Convert.ToByte(Addr >> 8 & 0xFF);
            cmdData.CmdBuf[6] = Convert.ToByte(Addr & 0xFF);
            cmdData.CmdBuf[7] = Convert.ToByte(Len >> 16 & 0xFF);
            cmdData.CmdBuf[8] = Convert.ToByte(Len >> 8 & 0xFF);
            cmdData.CmdBuf[9] = Convert.ToByte(Len & 0xFF);
            cmdData.CmdBuf[15] = 0x10;
            cmdData.DataLength = 0;
            return SendCmd(cmdData, NoData);
        }

        //For Huge Write Continue
        public static bool TM_HugeWriteImage_Continue(SafeFileHandle UsbHandle, byte[] DataBuf, byte Len, bool isEnd)
        {
            // Sends Len sectors of DataBuf. isEnd puts 0xEE in byte 3. The CDB carries no address;
            // only TM_HugeWriteImage_Start carries one.
            CmdData cmdData = new CmdData();
            cmdData.UsbHandle = UsbHandle;
            cmdData.CmdBuf[0] = 0xDE;
            cmdData.CmdBuf[1] = 0xC7;
            cmdData.CmdBuf[2] = Len;
            cmdData.CmdBuf[3] = (byte)(isEnd ? 0xEE : 0x00);
            cmdData.CmdBuf[15] = 0x10;
            cmdData.DataLength = Len * ONE_SECTOR_SIZE;
            cmdData.DataBuf = new byte[cmdData.DataLength];
            cmdData.DataBuf = DataBuf;
            return SendCmd(cmdData, DataOut);
        }
        #endregion
    }
}
