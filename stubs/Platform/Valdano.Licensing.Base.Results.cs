// Replacement for the maker's platform (Valdano.Licensing.Base.Results): a small working replacement holding only the members the add-in calls.
using System.Collections.Generic;

namespace Valdano.Licensing.Base.Results
{
    public class TcLicensingServerCheckResult
    {
        public TcLicensingServerCheckResult(int errorCode, string errorText)
        {
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public int ErrorCode { get; }
        public string ErrorText { get; }
    }

    public class TcLicensingCheckResult
    {
        public bool Status { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorText { get; set; }
        public byte[] Response { get; set; } = new byte[0];
        public List<TcLicensingServerCheckResult> ErrorMessages { get; } = new List<TcLicensingServerCheckResult>();
    }
}
