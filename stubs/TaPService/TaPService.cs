// Stand-in for the prayer web service: the ITaPService contract over SOAP 1.1 (BasicHttpBinding)
// through Mono's WCF ServiceHost, requests held in memory, starting empty.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace TaPService
{
    public class PrayerInfo
    {
        public int prayerIndex;
        public string prayerMessage;
        public DateTime? prayerDate;
        public int prayedForCount;
    }

    [ServiceContract]
    public interface ITaPService
    {
        [OperationContract] PrayerInfo[] GetPrayerListPartial(int count, int start);
        [OperationContract] void AddPrayerCategory(string deviceId, string message, int category);
        [OperationContract] int PrayedFor(int prayerIndex, string deviceId);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public class TaPService : ITaPService
    {
        readonly List<PrayerInfo> prayers = new List<PrayerInfo>();

        public PrayerInfo[] GetPrayerListPartial(int count, int start)
        {
            lock (prayers) return Enumerable.Reverse(prayers).Skip(start).Take(count).ToArray();
        }

        public void AddPrayerCategory(string deviceId, string message, int category)
        {
            lock (prayers) prayers.Add(new PrayerInfo { prayerIndex = prayers.Count, prayerMessage = message, prayerDate = DateTime.Now });
        }

        public int PrayedFor(int prayerIndex, string deviceId)
        {
            lock (prayers) return ++prayers[prayerIndex].prayedForCount;
        }

        static void Main(string[] args)
        {
            var host = new ServiceHost(new TaPService(), new Uri(args[0]));
            host.AddServiceEndpoint(typeof(ITaPService), new BasicHttpBinding(), "");
            host.Open();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
