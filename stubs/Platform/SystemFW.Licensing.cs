// Replacement for the maker's platform (Valdano.DradaRio.SystemFW.Licensing): a small working replacement holding only the members the add-in calls.
// No licence server is here: every check refuses, no response is ever valid, and no key is made.
using System.Security.Cryptography;
using Valdano.DradaRio.Licensing;
using Valdano.Licensing.Base.Results;

namespace Valdano.DradaRio.SystemFW.Licensing
{
    public enum TeFeatureId
    {
        PN_FT_ID_BOOSTDESIGN,
        AssemblyDissolve,
        BOOST_PieceGoodSegmentation,
        eLaserPreparation,
        IdentifySheetMetalComponents,
    }

    public static class TcLicenseUtil
    {
        public const int NoLicenceServer = 1;

        public static byte[] GenerateChallenge(int length)
        {
            var challenge = new byte[length];
            using (var random = RandomNumberGenerator.Create())
            {
                random.GetBytes(challenge);
            }
            return challenge;
        }

        public static TcLicensingCheckResult CheckLicense(byte[] challenge, TeFeatureId featureId) =>
            TcLicenceStore.IsLicensed(featureId.ToString())
                ? new TcLicensingCheckResult { Status = true }
                : new TcLicensingCheckResult { Status = false, ErrorCode = NoLicenceServer, ErrorText = $"No licence for {featureId}: no licence server is available." };

        public static byte[] GetLicenseCheckResponse(byte[] challenge, TeFeatureId featureId, bool status) => new byte[0];

        public static bool IsResponseValid(byte[] expectedResponse, byte[] response) => false;
    }
}
