using System;

namespace Protocol_Builder
{
    // enum to hold packet type, how packet delegate to be handled and to generated packets ;
    public enum PacketTypeEnum
    {
        /// <summary>
        /// The order here sets the values 0 to 3, which match the packet type codes written into
        /// generated files.
        /// </summary>
        REQUEST,
        RESPONSE,
        EVENT,
        TWO_WAY_PACKET    
    }


    // Delegate called back whenever packet code has been generated ;
    public delegate void PacketCodeGeneratedCallBack (string PacketName);
}
