// Stand-in for WpdMtpLib (the Windows Portable Devices MTP library): one operation's response.
namespace WpdMtpLib
{
    public class MtpResponse
    {
        public ushort ResponseCode { get; }
        public uint Parameter1 { get; }
        public uint Parameter2 { get; }
        public uint Parameter3 { get; }
        public byte[] Data { get; }

        public MtpResponse(ushort code, uint[] parameters, byte[] data)
        {
            ResponseCode = code;
            parameters = parameters ?? new uint[0];
            Parameter1 = parameters.Length > 0 ? parameters[0] : 0;
            Parameter2 = parameters.Length > 1 ? parameters[1] : 0;
            Parameter3 = parameters.Length > 2 ? parameters[2] : 0;
            Data = data;
        }
    }
}
