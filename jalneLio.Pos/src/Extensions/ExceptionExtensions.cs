/*
 * Turns an exception into a display message: the fault's message from the exception or its inner
 * exception, the bare message for timeout, communication and socket errors, otherwise the full
 * text.
 */
using System;
using System.Net.Sockets;
using System.ServiceModel;

namespace jalneLio.Pos.Extensions {
    public static class ExceptionExtensions {

        public static string GetFaultMessage(this Exception e) {
            var fault = e as FaultException;
            if (fault != null) {
                return fault.Message;
            }

            fault = e.InnerException as FaultException;
            if (fault != null) {
                return fault.Message;
            }

            return e is TimeoutException
                || e is CommunicationException
                || e is SocketException
                ? e.Message
                : e.ToString();

        }

    }
}
