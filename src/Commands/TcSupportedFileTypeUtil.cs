/*
 * Builds the filter string for the part-import open dialog. A license check for the
 * laser-preparation feature runs first. If the check fails, or its response does not match the
 * locally computed expected response, the problem is reported and logged, and the CatiaV5 entry is
 * left out. The filter begins with an "all" entry listing every distinct extension, followed by
 * one entry per dictionary item, all joined by '|'.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Valdano.Licensing.Base.Results;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Licensing;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    internal static class TcSupportedFileTypeUtil
    {
        /// <summary>
        /// Maps a display label to its semicolon-separated wildcard patterns. Trailing semicolons
        /// are optional, because empty pieces are dropped or trimmed later.
        /// </summary>
        private static readonly IDictionary<string, string> sSupportedFileTypes = new Dictionary<string, string>
        {
            {SupportedFileTypes.FileType_SheetMetal2D, "*.geo;*.dwg;*.dxf;*.mi;*.igs"},
            {SupportedFileTypes.FileType_Acis, "*.sab;*.sat;"},
            { SupportedFileTypes.FileType_AMF, "*.amf" },
            {SupportedFileTypes.FileType_AutoCad, "*.dwg;*.dxf;"},
            {SupportedFileTypes.FileType_CatiaV4, "*.exp;*.model;"},
            {SupportedFileTypes.FileType_CatiaV5, "*.CATPart;*.CATProduct;*.cgr;"},
            {SupportedFileTypes.FileType_DesignSpark, "*.rsdoc"},
            { SupportedFileTypes.FileType_ECAD, "*.emn;*.idb;*.idf"}, 
            {SupportedFileTypes.FileType_Iges, "*.iges;*.igs;"},
            {SupportedFileTypes.FileType_Inventor, "*.iam;*.ipt;"},
            {SupportedFileTypes.FileType_JT, "*.jt;"}, 
            {SupportedFileTypes.FileType_Nx, "*.prt;"}, 
            {SupportedFileTypes.FileType_Obj, "*.obj;"},
            {SupportedFileTypes.FileType_Parasolid, "*.x_b;*.xmt_txt;*.x_t;*.xmt_bin;"},
            {SupportedFileTypes.FileType_PDF, "*.pdf;"},
            {SupportedFileTypes.FileType_ProE, "*.asm*;*.prt*;*.xas*;*.xpr*;"},
            {SupportedFileTypes.FileType_Rhino, "*.3dm;"},
            {SupportedFileTypes.FileType_SketchUp, "*.skp;"},
            {SupportedFileTypes.FileType_SolidEdge, "*.asm;*.par;*.psm"},
            { SupportedFileTypes.FileType_SolidWorks, "*.sldprt;*.sldasm;"},
            {SupportedFileTypes.FileType_SpaceClaim, "*.scdoc"},
            { SupportedFileTypes.FileType_SpaceClaimTemplate, "*.scdot;"},
            {SupportedFileTypes.FileType_Step, "*.step;*.stp;"},
            { SupportedFileTypes.FileType_Stl, "*.stl;"},
            {SupportedFileTypes.FileType_Vda, "*.vda;"}
        };

        internal static string GetSupportedFileTypes()
        {
            var fileTypes = new StringBuilder();
            // Starts true and is cleared by either failing check below; it only decides whether
            // the CatiaV5 entry is included.
            var isLaPuLicensed = true;

            // License Check
            var challenge = TcLicenseUtil.GenerateChallenge(32);
            var featureId = TeFeatureId.eLaserPreparation;
            var licenseCheckResponse = TcLicenseUtil.CheckLicense(challenge, featureId);

            if (!licenseCheckResponse.Status)
            {
                var errorInfo =
                    $"'{licenseCheckResponse.ErrorCode}':'{licenseCheckResponse.ErrorText}'"; // General Info about license check
                // Each server result becomes a quoted code:text pair. The pairs are concatenated
                // without a separator and appended after the general info only when at least one
                // exists.
                var errorMessages = string.Concat(licenseCheckResponse.ErrorMessages
                    .Select(licensingServerCheckResult =>
                        $"'{licensingServerCheckResult.ErrorCode}':'{licensingServerCheckResult.ErrorText}'"));

                var resultMessage = string.IsNullOrEmpty(errorMessages)
                    ? errorInfo
                    : errorInfo + @"\r\n" + errorMessages;

                TcMessageUtility.ReportStatus(23395100, TeMessageType.eError,
                    resultMessage);
                TcMessageUtility.LogMessageInEnglish(23395100, TeLoggingLevel.eError,
                    resultMessage);

                isLaPuLicensed = false;
            }

            // The expected response is recomputed from the same challenge, feature and status and
            // compared with the returned response. This runs even when the status check has
            // already failed.
            var isResponseValid = TcLicenseUtil.IsResponseValid(
                TcLicenseUtil.GetLicenseCheckResponse(challenge, featureId, licenseCheckResponse.Status),
                licenseCheckResponse.Response);
            if (!isResponseValid)
            {
                TcMessageUtility.ReportStatus(23390023);
                TcMessageUtility.LogMessageInEnglish(23390023);
                
                isLaPuLicensed = false;
            }


            // The combined entry is built from every dictionary value, including the CatiaV5
            // patterns, whatever the license outcome.
            var allFileTypes = GetAllFileTypesList();

            if (!string.IsNullOrEmpty(allFileTypes))
            {
                fileTypes.Append(GetFileType(SupportedFileTypes.FileType_All, allFileTypes));
                fileTypes.Append('|');
            }

            foreach (var supportedFileType in sSupportedFileTypes)
            {
                if (supportedFileType.Key == SupportedFileTypes.FileType_CatiaV5 && !isLaPuLicensed)
                {
                    continue;
                }
                fileTypes.Append(GetFileType(supportedFileType.Key, supportedFileType.Value));
                fileTypes.Append('|');
            }
            // Drops the trailing '|' left by the last appended entry; the dictionary is populated
            // at initialization, so there is always one to remove.
            fileTypes.Remove(fileTypes.Length - 1, 1);
            return fileTypes.ToString();
        }

        private static string GetAllFileTypesList()
        {
            // Splits every pattern list on ';', drops the empty pieces left by trailing
            // semicolons, removes exact duplicates, sorts, and joins each pattern with a trailing
            // ';'. For example, "*.dwg;*.dxf;" and "*.geo;*.dwg" give "*.dwg;*.dxf;*.geo;".
            var extensions = sSupportedFileTypes.Values.SelectMany(allFileType => allFileType.Split(';'), (allFileType, fileType) => new { allFileType, fileType }).Where(a => !string.IsNullOrEmpty(a.fileType)).Select(a => a.fileType).Distinct().ToList();
            extensions.Sort();
            var result = string.Empty;
            return extensions.Aggregate(result, (current, fileType) => current + fileType + ";");
        }

        private static string GetFileType(string fileType, string extn)
        {
            // Produces one label|pattern pair: the label is cut at its first '|', and the visible
            // text drops trailing semicolons. For example, label "STEP" with "*.step;*.stp;" gives
            // "STEP (*.step;*.stp)|*.step;*.stp;".
            return string.Format("{0} ({1})|{2}", fileType.Split('|')[0], extn.TrimEnd(';'), extn);
        }
    }
}
