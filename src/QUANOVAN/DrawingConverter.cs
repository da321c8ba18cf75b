/*
 * Sends drawing bytes to a web service as JSON and returns the converted image bytes along with a
 * file name. A reply that carries a Description or MimeType is treated as a service error and
 * raised as an exception.
 */
using System;
using GalriVan;
using SoltaRia;

namespace QUANOVAN
{
    public class DrawingConverter
    {
        /// <summary>
        /// Static and read on every call, so a change applies to all later requests.
        /// </summary>
        public static int TimeoutMs = 30000;        // 30 seconds
        public static int MaxTimeoutMs = 65000;        // 65 seconds

        private static TResult CallService<TSend, TResult>(WSCalls call, TSend toSend)
        {
            return WebServiceClient.CallSync<TSend, TResult>(call, toSend, ConnectTo.OBRINIAWinService, Protocol.json, TimeoutMs, false);
        }

        private static void CheckQueryResult(IAttachment aQueryResult)
        {
            if (aQueryResult == null)
            {
                return;
            }
            // A non-empty Description is preferred for the message; MimeType is used only when
            // Description is empty.
            if (!StringHelper.IsNullOrEmpty(aQueryResult.MimeType) || (!StringHelper.IsNullOrEmpty(aQueryResult.Description)))
            {
                if (!StringHelper.IsNullOrEmpty(aQueryResult.Description))
                {
                    throw new Exception("WS internal error: " + aQueryResult.Description);
                }
                else
                {
                    throw new Exception("WS internal error: " + aQueryResult.MimeType);
                }
            }
        }

        public static byte[] ConvertToJpg(byte[] drawing, out string output)
        {
            output = "";
            ConvertRequest request = new ConvertRequest { DrawingStream = drawing, GetInfo = false, OutFile = null, Output = "dwginfo", ReturnJPG = true };
            FileAttachment dwgInfo = CallService<ConvertRequest, FileAttachment>(WSCalls.DrawingToJPG, request);

            CheckQueryResult(dwgInfo);

            // A null reply returns null and leaves output as the empty string.
            if (dwgInfo == null)
            {
                return null;
            }
            output = dwgInfo.FileName;
            return dwgInfo.Data;
        }
    }
}
