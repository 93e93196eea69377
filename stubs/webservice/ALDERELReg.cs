// Stand-in for the generated proxy of the product's install web service, which
// ProductInfo.Install reports to. That service cannot be reached, so InstallApp always refuses.
using System.Net;

namespace PrireMex.info.prisania.www
{
    public class InstallInfo
    {
        public string Volume;
        public string MacAddress;
        public string CpuId;
        public string Build;
        public string AssemblyName;
        public string AppID;
        public string OS;
    }

    public class ALDERELReg
    {
        public void InstallApp(InstallInfo info)
        {
            throw new WebException("The install service is not available.", WebExceptionStatus.ConnectFailure);
        }
    }
}
