/*
 * Generates one .geo variant file per variable file. Each variant imports the .gmv model with that
 * variable file, exports the 2D model into a folder beside the .gmv file, and optionally opens the
 * result. All extensions are checked before any file is processed, so one wrong extension aborts
 * the whole run.
 */
using SpaceClaim.Api.V16;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework._2DCompare;
using Valdano.DradaRio.SystemFW;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Variants creator
    /// </summary>
    public static class TcVariantsCreator
    {
        /// <summary>
        /// Create geo part corresponding to variables file
        /// </summary>
        /// <param name="gmvFilePath">Path to gmv file</param>
        /// <param name="variableFilePaths">Paths to variable files</param>
        /// <exception cref="System.ArgumentException">Path of gmv file not sent in variable gmvFilePath
        /// or
        /// variableFilePaths contain some non *.var files.</exception>
        public static void Create(string gmvFilePath, IEnumerable<string> variableFilePaths)
        {
            // The extension check ignores case by upper-casing, so "part.gmv" and "PART.GMV" both
            // pass.
            if (Path.GetExtension(gmvFilePath).ToUpper() != ".GMV")
            {
                throw new ArgumentException("Path of gmv file not sent in variable gmvFilePath");
            }

            // Every variable path must end in .var; the check runs over the whole list before the
            // loop starts.
            if (variableFilePaths.Select(p => Path.GetExtension(p)).Any(e => e.ToUpper() != ".VAR"))
            {
                throw new ArgumentException("variableFilePaths contain some non *.var files.");
            }

            foreach (var varFilePath in variableFilePaths)
            {
                // Example: for C:\d\part.gmv and v1.var the result is C:\d\part\part_v1.geo.
                var resultingFilePath = CreateResultingFilePath(GetStoragePath(gmvFilePath), Path.GetFileNameWithoutExtension(gmvFilePath), Path.GetFileNameWithoutExtension(varFilePath));
                ////create geo file here with given gmv file and variable file
                var gmvImportInput = new TcGmvImportInput(gmvFilePath, varFilePath);
                TcImportOptions importOptions = TcImport.CreateImportOptions(gmvImportInput);
                TcImport gmvImport = TcImport.Create(gmvImportInput, importOptions);

                // For each variable file, the export runs in this order: transfer the model, write
                // it to resultingFilePath, then reset the export before the next iteration.
                Tc2DExport.TransferModel();
                Tc2DExport.ExportToFile(resultingFilePath, 1, 0, true);
                TcExport.ExportReset();

                ////open new geo file
                LoadResult(resultingFilePath);
            }
        }

        private static string CreateResultingFilePath(string storagePath, string gmvFileName, string varFileName)
        {
            // CreateDirectory does nothing when the folder already exists, so repeated variants
            // share the same folder.
            Directory.CreateDirectory(storagePath);
            var resultingFileName = new StringBuilder(gmvFileName).Append("_").Append(varFileName).Append(".geo").ToString();
            return Path.Combine(storagePath, resultingFileName);
        }

        private static string GetStoragePath(string gmvFilePath)
        {
            // The storage folder is a subfolder named after the .gmv file, placed in the .gmv
            // file's own directory.
            var directory = Directory.GetParent(gmvFilePath).FullName;
            return Path.Combine(directory, Path.GetFileNameWithoutExtension(gmvFilePath));
        }

        private static void LoadResult(string filePath)
        {
            // When the application setting is off, resulting files are written but never opened.
            if (!TcComponentRegistry.Instance.GetRegisteredComponent<AppFW.BaseFramework.ApplicationSettings.TiApplicationSettingsManager>().GetValue<bool>("Application.Variants.LoadResultingFiles"))
            {
                return;
            }

            // If the export produced no file at that path, nothing is opened and no error is
            // raised.
            if (!File.Exists(filePath))
            {
                return;
            }

            // The import runs inside a kernel command task named "LoadResult" and places the
            // geometry into the main part of a newly created document.
            TcKernel.Execute(
                "LoadResult",
                new TdCommandTask(
                    () =>
                    {
                        TcImportOptions importForOpenOptions = TcImport.CreateImportOptions(new TcImportInput(filePath));
                        TcImport geoImport = TcImport.Create(new TcImportInput(filePath), importForOpenOptions);

                        var document = Document.Create();
                        geoImport.CreateGeometry(document.MainPart);
                    }));
        }
    }
}
