/*
 * Supplies the binding and the local named-pipe address for the logging service contract.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace NationalInstruments.TestStand.InterProcessCommunication.Common;

public class TellavioLogHandlerConstants
{
    public static Binding GetBinding()
    {
        // Transport security, streamed transfer and a long.MaxValue receive limit, so message size
        // is effectively uncapped.
        return new NetNamedPipeBinding(NetNamedPipeSecurityMode.Transport)
        {
            TransferMode = TransferMode.Streamed,
            MaxReceivedMessageSize = long.MaxValue
        };
    }

    public static readonly string ServicePipeAddress =
        "net.pipe://localhost/NationalInstruments/PackageBuilder/LoggingService";
}
