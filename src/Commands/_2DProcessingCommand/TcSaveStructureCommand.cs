/*
 * Explodes the active component into a working folder and saves the resulting parts through the
 * document's data session. When no managed document is open, the active window's main part is
 * exploded instead. OnInitialize caches the data-session manager, session tree and document
 * manager from the component registry, and OnExecute and GetSaveHandler use those cached fields,
 * so initialization must come before execution. OnUpdate enables the command only when a document
 * is active, the AutoMode setting is off, an active component exists and that component has at
 * least one explodable component.
 */
using System;
using SpaceClaim.Api.V16;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using SpaceClaim.Api.V16.Extensibility;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.AppFW.BaseFramework.ApplicationSettings;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.AppFW.ViewManagement;
using Valdano.DradaRio.Common.Infrastructure;
using Valdano.DradaRio.Common.Infrastructure.Collections;
using Valdano.DradaRio.Common.Infrastructure.Exceptions;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.RepairInfrastructure;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.SystemFW.Helper;

namespace Valdano.DradaRio.BoostDesign.Commands._2DProcessingCommand
{
	[UsedImplicitly]
	public class TcSaveStructureCommand : CommandCapsule
	{
		/// <summary>
		/// These three are set once in InitializeComponents and stay null until OnInitialize has
		/// run.
		/// </summary>
		private TiDataSessionManager mDataSessionManager;
		private TiDataSessionTree mDataSessionTree;
		private TiDocumentManager mDocumentManager;

		public TcSaveStructureCommand() : base("SaveStructureCommand") { }
		protected override void OnInitialize(Command command)
		{
			InitializeComponents();
			base.OnInitialize(command);
		}

		protected override void OnUpdate(Command command)
		{
			var commandIsEnabled = false;
			TiDocument activeDocument = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>().ActiveDocument;
			bool autoMode = TcComponentRegistry.Instance.GetRegisteredComponent<TiApplicationSettingsManager>().GetValue<bool>("AutoMode");
			if (activeDocument != null && !autoMode)
			{
				var activeComponent = TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent(activeDocument.NativeDocument.RootPart.Components);
				if (activeComponent != null)
				{
					commandIsEnabled = TcExplodablePartsProvider.GetAllExplodableComponents(activeComponent.SpaceClaimComponent.Component.Content.Master, true).Any();
				}
			}

			command.IsEnabled = commandIsEnabled;
		}

		protected override void OnExecute(Command command, ExecutionContext context, Rectangle buttonRect)
		{
			var doc = mDocumentManager.ActiveDocument;
			// With no managed document the active window's main part is exploded instead, otherwise
			// the active component is used.
			var activePart = (doc != null) ? TcComponentRegistry.Instance.GetRegisteredComponent<TiActiveComponentHelper>().GetActiveComponent(doc.NativeDocument.RootPart.Components).SpaceClaimComponent.Component.Content.Master 
				: Window.ActiveWindow.Document.MainPart;

			// An empty string comes back when no folder could be prepared, and it is still passed
			// on to the exploder.
			var sourceFolderPath = GetStoragePath(activePart.Document);

			var explodeManager = new TcAssemblyExploder(activePart, sourceFolderPath);
			var explodeInfo = explodeManager.Explode();

			// When exploding fails, nothing is saved and no status is reported here.
			if (explodeInfo.IsExplodeSuccessful)
			{
				// ToList fully enumerates the created part infos before the exploder's Cleanup
				// call runs.
				var partinfos = TcPartInfoCreator.CreatePartInfo(explodeInfo.ExplodedComponents, explodeInfo.Path).ToList();
				explodeManager.Cleanup();

				try
				{
					SaveAssembly(partinfos);
					// On success, the status message receives the number of saved parts, formatted
					// for the current UI culture.
					TcMessageUtility.ReportStatus(23311136, TeMessageType.Result, partinfos.Count.ToString(CultureInfo.CurrentUICulture));
				}
				catch (TcException ex)
				{
					TcMessageUtility.ReportStatus(23311145, TeMessageType.Result, ex.Message);
				}
				catch (FormatException)
				{
					// A FormatException reports the same result message as success, but passes the
					// exploded component count and a dash as arguments instead of the part-info
					// count.
					TcMessageUtility.ReportStatus(23311136, TeMessageType.Result, explodeInfo.ExplodedComponents.Count().ToString(CultureInfo.CurrentUICulture), "-");
				}
			}
		}

		private void SaveAssembly(ICollection<TcPartInfo> parts)
		{
			var saveHandler = GetSaveHandler();
			saveHandler.CreateParts(parts);
		}

		private TiCanSave GetSaveHandler()
		{
			var doc = mDocumentManager.ActiveDocument;
			var dataSession = mDataSessionManager.GetDataSession(doc.Uri);
			// If the document's own session cannot save, its parent in the session tree is tried;
			// the result is null when neither implements TiCanSave.
			return dataSession as TiCanSave ?? mDataSessionTree.GetParent(dataSession) as TiCanSave;
		}

		private void InitializeComponents()
		{
			mDataSessionManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>();
			mDataSessionTree = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionTree>();
			mDocumentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
		}

	
		/// <summary>
		/// The root folder is the temp path provider's path, or the document's own folder when the
		/// provider returns nothing. For example, a document saved at D:\Work\Pump.scdoc whose main
		/// part is named Pump yields D:\Work\Pump when the provider returns an empty path.
		/// </summary>
		private string GetStoragePath(Document activeDocument)
		{
			var repairFolder = string.Empty;
			try
			{
				repairFolder = TcComponentRegistry.Instance.GetRegisteredComponent<TcTempFileFactoryProvider>().TempPathProvider.GetPath();
				if (string.IsNullOrEmpty(repairFolder))
				{
					// An unsaved document is saved first so it gets a path; if it still has none,
					// no folder can be derived.
					if (string.IsNullOrEmpty(activeDocument.Path))
					{
						activeDocument.Save();
					}

					if (string.IsNullOrEmpty(activeDocument.Path))
					{
						return string.Empty;
					}

					repairFolder = Path.GetDirectoryName(activeDocument.Path);

					if (string.IsNullOrEmpty(repairFolder))
					{
						return string.Empty;
					}
				}
				repairFolder = Environment.ExpandEnvironmentVariables(repairFolder);
				// Each main part gets its own subfolder, named after its display name, under the
				// chosen root.
				repairFolder = Path.Combine(repairFolder, activeDocument.MainPart.DisplayName);
				if (!Directory.Exists(repairFolder))
				{
					Directory.CreateDirectory(repairFolder);
				}
				else
				{
					// Reusing an existing folder clears it: every file except .scdoc files
					// (extension compared case-insensitively) is deleted, and every subdirectory
					// is deleted with its contents.
					Directory.GetFiles(repairFolder).AsEnumerable().Where(filePath => (Path.GetExtension(filePath) ?? string.Empty).ToLower() != ".scdoc").ForEach(File.Delete);
					Directory.GetDirectories(repairFolder).ForEach(directory => Directory.Delete(directory, true));
				}
			}
			catch (UnauthorizedAccessException)
			{
				repairFolder = string.Empty;
				TcMessageUtility.ReportStatus(23311045, TeMessageType.Error);
			}
			catch (IOException)
			{
				repairFolder = string.Empty;
				TcMessageUtility.ReportStatus(23311046, TeMessageType.Error);
			}
			catch (Exception)
			{
				repairFolder = string.Empty;
				TcMessageUtility.ReportStatus(23311047, TeMessageType.Error);
			}

			return repairFolder;
		}
	}
}
