/*
 * Each test turns a command and its data into a frame with EncapsulationZenvinix, has the
 * ProtocoleBLE singleton cut it into chunks in BufferTX, and feeds chunks back through
 * ReceptionBle. It then reads the completion and error flags of BufferRX, and decodes the rebuilt
 * frame into the static _cmd and _data of ProtocolZenvinix. Both the singleton and those statics
 * are shared across tests, so each test ends by calling reset or ResetTrameCompleteFlag.
 */
using m2000bt.Model.Communication;
using m2000bt.Model.Constantes;
using m2000bt.Model.ObjetModifie;
using Xunit;

namespace m2000bt.Tests
{
    // The app's frame (ProtocolZenvinix) cut into BLE chunks (ProtocoleBLE), fed back through the reception.
    public class ProtocoleTests
    {
        public ProtocoleTests() => Appli.Deconnecter();   // no exchange of the app on the same reception meanwhile

        /// <summary>
        /// The chunks are copied into new lists, so the caller keeps them after the singleton's
        /// buffers are reset.
        /// </summary>
        static List<List<byte>> Chunks(ProtocolZenvinix_Cst.CMD_ZENVINIX cmd, List<byte> data)
        {
            var trame = new List<byte>();
            Assert.True(ProtocolZenvinix.EncapsulationZenvinix(cmd, data, trame));
            var ble = ProtocoleBLE.Instance;
            // ResetTrameCompleteFlag brackets the cut, before and after it, so this helper starts
            // and ends with the shared singleton in the same state.
            ble.ResetTrameCompleteFlag();
            ble.EncapsulationBle(trame);
            var chunks = ble.BufferTX._trameBuffer.Select(c => new List<byte>(c)).ToList();
            ble.ResetTrameCompleteFlag();
            return chunks;
        }

        [Fact]
        public void UneConnexionDecoupeeEtRecueRendLaCommandeEtLesDonnees()
        {
            var data = ProtocolZenvinix.addCMD_LoginPassToBytes("ADMINISTRATEUR", "MOTDEPASSE01");
            var chunks = Chunks(ProtocolZenvinix_Cst.CMD_ZENVINIX.CONNEXION, data);
            Assert.Equal(3, chunks.Count); // 7 + 28 bytes = 35 > 2 chunks of 17
            var ble = ProtocoleBLE.Instance;
            foreach (var c in chunks)
            {
                // Completion may only appear after the last chunk, so it must still be false
                // before each one.
                Assert.False(ble.BufferRX._isTrameComplete);
                ble.ReceptionBle(c);
            }
            Assert.True(ble.BufferRX._isTrameComplete);
            Assert.False(ble.BufferRX._isTrameErreur);
            Assert.True(ProtocolZenvinix.DecapsulationZenvinix(ble.BufferRX._dataBuffer));
            Assert.Equal((byte)ProtocolZenvinix_Cst.CMD_ZENVINIX.CONNEXION, ProtocolZenvinix._cmd);
            Assert.Equal(data, ProtocolZenvinix._data);
            ProtocolZenvinix.reset();
            ble.ResetTrameCompleteFlag();
        }

        [Fact]
        public void UnMorceauHorsSequenceFiniParLeNack()
        {
            var chunks = Chunks(ProtocolZenvinix_Cst.CMD_ZENVINIX.CONNEXION, ProtocolZenvinix.addCMD_LoginPassToBytes("ADMINISTRATEUR", "MOTDEPASSE01"));
            var ble = ProtocoleBLE.Instance;
            ble.ReceptionBle(chunks[0]);
            // The middle chunk is skipped, so the second chunk received is out of sequence.
            ble.ReceptionBle(chunks[2]);
            Assert.True(ble.BufferRX._isTrameErreur);
            Assert.False(ble.BufferRX._isTrameComplete);
            ble.BufferRX.WaitReception().Wait(); // an error ends the wait at once with the NACK
            // After the error, the data buffer holds only the single NACK byte and none of the
            // frame's data.
            Assert.Equal(new List<byte> { ProtocolZenvinix_Cst.CMD_NACK }, ble.BufferRX._dataBuffer);
            ble.ResetTrameCompleteFlag();
        }

        [Fact]
        public void UneTrameAuCrcFauxEstRefusee()
        {
            var trame = new List<byte>();
            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_CONF_GEN_V3, new List<byte> { 1, 2, 3 }, trame);
            // Inverting every bit of one byte inside the frame makes decapsulation fail.
            trame[5] ^= 0xFF;
            Assert.False(ProtocolZenvinix.DecapsulationZenvinix(trame));
            ProtocolZenvinix.reset();

            var data = Enumerable.Range(0, 300).Select(i => (byte)i).ToList();   // a long reply (history): its CRC covers all 300 bytes
            trame = new List<byte>();
            ProtocolZenvinix.EncapsulationZenvinix(ProtocolZenvinix_Cst.CMD_ZENVINIX.GET_EVENEMENT_RADIO, data, trame);
            // A round trip with the sound frame gives back the 300 bytes unchanged.
            Assert.True(ProtocolZenvinix.DecapsulationZenvinix(trame));
            Assert.Equal(data, ProtocolZenvinix._data);
            ProtocolZenvinix.reset();
        }

        [Fact]
        public void ReplaceAtAuDelaDeLaFinRemplitLesPositionsManquantes()
        {
            var liste = new MList<byte> { 1 };
            // An index past the end pads the gap with zeros: {1} with 4 at index 3 gives {1, 0, 0,
            // 4}.
            liste.ReplaceAt(3, 4);
            Assert.Equal(new byte[] { 1, 0, 0, 4 }, liste);
            // An index inside the list replaces the value in place, without padding.
            liste.ReplaceAt(1, 2);
            Assert.Equal(new byte[] { 1, 2, 0, 4 }, liste);
        }
    }
}
