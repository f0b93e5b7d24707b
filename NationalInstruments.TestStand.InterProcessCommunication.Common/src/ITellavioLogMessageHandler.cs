/*
 * Defines a WCF service contract for sending log entries between processes; both operations are
 * one-way, so callers never wait for a reply.
 */
using System.ServiceModel;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;

namespace NationalInstruments.TestStand.InterProcessCommunication.Common;

[ServiceContract]
public interface ITellavioLogMessageHandler
{
    [OperationContract(IsOneWay = true)]
    void LogMessage(LogLevel level, int code, string message, LdiLogDetails details);

    [OperationContract(IsOneWay = true)]
    void OperationComplete();
}
