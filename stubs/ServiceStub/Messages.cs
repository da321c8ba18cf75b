// STAND-IN for the vendor self-host server's mail and crash-report calls (EmailGeneral, SendCrash):
// the GarneVel-encoded payload is decoded with the program's own serializer and written as text to
// <folder>/mail or <folder>/crash; the answer is an empty KeyBox ("Email has been processed").
using System.Net;
using GalriVan;
using SoltaRia;

namespace ServiceStub
{
    public partial class StubServer
    {
        void EmailGeneral(HttpListenerContext context, byte[] body)
        {
            ContactInfo contact = DataConverter.Deserialize<ContactInfo>(body);
            Store(MailFolder, "City: " + contact.City + "\r\nDescription: " + contact.Description);
            Reply(context, DataConverter.SerializeToBytes(new KeyBox()), "application/octet-stream");
        }

        void SendCrash(HttpListenerContext context, byte[] body)
        {
            MapField4Key crash = DataConverter.Deserialize<MapField4Key>(body);
            Store(CrashFolder, "Key: " + crash.Key + "\r\nValue: " + crash.Value);
            Reply(context, DataConverter.SerializeToBytes(new KeyBox()), "application/octet-stream");
        }
    }
}
