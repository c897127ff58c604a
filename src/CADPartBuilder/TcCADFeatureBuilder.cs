/*
 * Turns a sheet-metal modeler part into CAD bend, form and 2D-form features and reports whether
 * the result counts as a success or a warning. Build first makes sure the folded part has an
 * anchor face and roll-direction attribute, then reads the part's sheet-metal bends and forms,
 * prepares the form features before the bend features, and finally collects the 2D form profiles.
 * Features already held by a passed-in CAD part are reused and updated in place, while new ones
 * are created for bends and forms it does not know. Several steps write text attributes such as
 * PROCESS_STATUS, BEND_TYPE and BEND_ALLOWANCE_TYPE back onto the geometry, so running a build
 * changes the part as well as reading it. Geometry calls run as named commands through
 * TcKernel.Execute.
 */
namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    using Valdano.DradaRio.AppFW.BaseFramework.Command;
    using Valdano.DradaRio.AppFW.BaseFramework.Units;
    using Valdano.DradaRio.BoostDesign.Utilities;
    using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
    using Valdano.DradaRio.CoreComponents.Interface.Error;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
    using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Exceptions;
    using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
    using Valdano.DradaRio.SystemFW.Helper;
    using Valdano.DradaRio.ValdanoTechInfraInterface;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;
    using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
    using BendDeductionProvider = Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders.BendDeductionProvider;

    /// <summary>
    /// Stateless static class; every call works only on the modeler part and CAD part passed in,
    /// and keeps no data between builds.
    /// </summary>
    public static class TcCADFeatureBuilder
    {
        /// <summary>
        /// The build.
        /// </summary>
        /// <param name="modelerPart">
        /// The modeler part.
        /// </param>
        /// <param name="cadPart">
        /// The cad part.
        /// </param>
        /// <returns>
        /// The <see cref="TcResult"/>.
        /// </returns>
        public static TcResult<TsResultInfo, TsCadPartFeatures> Build(TcModelerPart modelerPart, TcCADPart cadPart)
        {
            // Both exception types raised while fixing the anchor face are turned into a
            // sheet-part geometry exception, so the caller sees one exception type for a part that
            // cannot be treated as sheet metal.
            try
            {
                // The anchor face has to be in place before features are read, because feature
                // preparation below works on the folded part it belongs to.
                TcKernel.Execute(
                    "SetAnchorFace",
                    new TdCommandTask(
                        () =>
                            {
                                var foldedPart = modelerPart.GetFoldedSpaceClaimPart();
                                var flodedPartAnchorFace = modelerPart.GetPart().GetFlodedPartAnchorFace();
                                // An anchor face already stored on the part is kept; only a part
                                // without one gets a new selection.
                                if (flodedPartAnchorFace == null)
                                {
                                    TcAnchorFaceSelector.SelectAnchorFace(foldedPart);
                                }

                                // The roll-direction attribute is set every time, whether the
                                // anchor face was just chosen or already there.
                                TcAnchorFaceSelector.SetRoolDirectionAttribute(foldedPart);
                            }));
            }
            catch (InvalidOperationException)
            {
                // An InvalidOperationException loses its message here and becomes the fixed "not
                // compatible with sheet metal" type.
                throw new TcSheetPartGeometryException(
                    TeSheetGeometryExceptionType.PartNotCompatibleWithSheetMetal);
            }
            catch (InvalidCastException ex)
            {
                // An InvalidCastException keeps its message and is attached as the inner
                // exception.
                throw new TcSheetPartGeometryException(ex.Message, ex);
            }

            // Runs only after the anchor-face command has finished without an exception.
            var cadPartFeatures = PrepareCadFeatures(modelerPart, cadPart);

            // The error type is always Normal; the state is Success when at least one bend feature
            // came back or some form feature is still pre-process, and Warning otherwise. For
            // example, a part with no bends and only forms already marked past pre-process gives
            // Warning.
            return new TcResult<TsResultInfo, TsCadPartFeatures>(
                GetCadFeatureResult(cadPartFeatures.CadBendFeatures.Any()
                                    || cadPartFeatures.CadFormFeatures.Any(
                                        f => f.FeatureProcessStatus == TeProcessStatus.PreProcess)),
                cadPartFeatures);
        }

        /// <summary>
        /// The get cad feature result.
        /// </summary>
        /// <param name="cadFeatureStatus">
        /// The cad feature status.
        /// </param>
        /// <returns>
        /// The <see cref="TsResultInfo"/>.
        /// </returns>
        private static TsResultInfo GetCadFeatureResult(bool cadFeatureStatus)
        {
            // True maps to Success and false to Warning; this method never produces any other
            // state.
            var partState = cadFeatureStatus ? TeCADPartState.Success : TeCADPartState.Warning;
            return new TsResultInfo(TeCADErrorType.Normal, partState);
        }

        #region Private Helper Methods

        /// <summary>
        /// The prepare cad features.
        /// </summary>
        /// <param name="modelerPart">
        /// The modeler part.
        /// </param>
        /// <param name="cadPart">
        /// The cad part.
        /// </param>
        /// <returns>
        /// The <see cref="TsCadPartFeatures"/>.
        /// </returns>
        private static TsCadPartFeatures PrepareCadFeatures(TcModelerPart modelerPart, TcCADPart cadPart)
        {
            // Bends and forms are read in one guarded step, so a geometry failure in either
            // surfaces as the same sheet-part exception.
            var sheetMetalFeatures = GetSheetMetalFeatures(modelerPart);
            // ToList runs the form preparation right away, so form attributes and tool types are
            // settled before bend preparation starts.
            var formFeatures = PrepareCadFormFeatures(
                sheetMetalFeatures.SheetMetalForms,
                cadPart,
                modelerPart).ToList();
            // The bend list passed in is the one read above, not re-read from the part.
            var bendFeatures = PrepareCadBendFeatures(sheetMetalFeatures.SheetMetalBends, formFeatures.Count() + 1,
                cadPart, modelerPart);
            // 2D form features come straight from the modeler part and do not depend on the CAD
            // part.
            var twoDFormFeatures = Prepare2DFormFeatures(modelerPart);

            return new TsCadPartFeatures
                       {
                           CadBendFeatures = bendFeatures,
                           CadFormFeatures = formFeatures,
                           TwoDFormFeatures = twoDFormFeatures
                       };
        }

        /// <summary>
        /// Reads the valid bends and the forms of the part and applies the same exception
        /// translation as Build.
        /// </summary>
        private static TsCadPartSheetMetalFeatures GetSheetMetalFeatures(TcModelerPart modelerPart)
        {
            TsCadPartSheetMetalFeatures sheetMetalFeatures;
            try
            {
                // The bends come from GetValidSheetMetalBends while the forms come unfiltered from
                // GetSheetMetalForms.
                sheetMetalFeatures = new TsCadPartSheetMetalFeatures
                                         {
                                             SheetMetalBends = modelerPart.GetValidSheetMetalBends(),
                                             SheetMetalForms = modelerPart.GetSheetMetalForms()
                                         };
            }
            catch (InvalidOperationException)
            {
                // As in Build, an InvalidOperationException becomes the fixed "not compatible with
                // sheet metal" type and its message is dropped.
                throw new TcSheetPartGeometryException(
                    TeSheetGeometryExceptionType.PartNotCompatibleWithSheetMetal);
            }
            catch (InvalidCastException ex)
            {
                throw new TcSheetPartGeometryException(ex.Message, ex);
            }

            return sheetMetalFeatures;
        }

        /// <summary>
        /// The prepare cad form features.
        /// </summary>
        /// <param name="sheetMetalForms">
        /// The sheet metal
        /// forms.
        /// </param>
        /// <param name="cadPart">
        /// The cad part.
        /// </param>
        /// <param name="modelerPart">
        /// The modeler part.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private static IEnumerable<TcCADFormFeature> PrepareCadFormFeatures(
            IEnumerable<TcSheetMetalForm> sheetMetalForms,
            TcCADPart cadPart,
            TcModelerPart modelerPart)
        {
            // Holds the CAD part's existing form features that still point at a sheet-metal form,
            // so they can be matched and reused below.
            var formFeatures = new List<TcCADFormFeature>();
            var formCadFormFeatures = new List<Tuple<TcCADFormFeature, TcSheetMetalForm>>();
            // With no CAD part every form gets a new feature.
            if (cadPart != null)
            {
                formFeatures.AddRange(cadPart.Forms.Where(cadFormFeature => cadFormFeature.SheetMetalForm != null));
                formCadFormFeatures.AddRange(
                    cadPart.Forms.Where(cadFormFeature => cadFormFeature.SheetMetalForm != null).Select(
                        cadFeat => Tuple.Create(cadFeat, cadFeat.SheetMetalForm)));
            }

            // Records, in order, each form whose tool description was looked up from the cut
            // technology provider, so later forms with the same parameters can reuse that result
            // instead of asking again.
            var paramToolMap = new List<TcSheetMetalForm>();
            var cadFeatures = new List<TcCADFormFeature>();
            try
            {
                // If the command throws a service facade exception, it is reported below and the
                // features added up to that point are still returned.
                TcKernel.Execute(
                    "PrepareCADForms", 
                    new TdCommandTask(
                    () =>
                    {
                        // A null or empty form sequence leaves the result list empty.
                        if (sheetMetalForms != null && sheetMetalForms.ToList().Any())
                        {
                            var cutTechnologyProvider = new TcCutTechnologyProvider();
                            foreach (var form in sheetMetalForms)
                            {
                                string bendType, bendingMethodStr, processStatus, upperToolType, lowerToolType;
                                string formToolType = string.Empty;
                                // Of the attributes read here, only PROCESS_STATUS goes on to
                                // affect the feature.
                                form.GetTextAttribute("BEND_TYPE", out bendType);
                                form.GetTextAttribute(
                                    "BENDING_METHOD",
                                    out bendingMethodStr);
                                form.GetTextAttribute(
                                    "PROCESS_STATUS",
                                    out processStatus);
                                form.GetTextAttribute(
                                    "UPPER_TOOL_TYPE",
                                    out upperToolType);
                                form.GetTextAttribute(
                                    "LOWER_TOOL_TYPE",
                                    out lowerToolType);

                                TeFormingType formingType = form.FormType;

                                // A form without a process status is marked PRE_PROCESS both on
                                // the geometry and in the local value, so the feature and later
                                // builds see the same status.
                                if (string.IsNullOrEmpty(processStatus))
                                {
                                    form.SetTextAttribute(
                                        "PROCESS_STATUS",
                                        "PRE_PROCESS");
                                    processStatus = "PRE_PROCESS";
                                }

                                // The form's BENDING_METHOD attribute is not used; the fixed text
                                // "Coining" upper-cases to "COINING", so every form feature gets
                                // the coining method.
                                TeBendingMethod bendingMethod = GetBendingMethod(
                                    "Coining");
                                TeProcessStatus processStatus1 = TcSheetMetalUtils.GetProcessStatus(processStatus);
                                TcCADFormFeature cadFormFeature = null;
                                // Existing features are matched to the current form with Equals,
                                // not by reference.
                                if (cadPart != null)
                                {
                                    cadFormFeature = formFeatures.FirstOrDefault(
                                        cadBendFeature => cadBendFeature.SheetMetalForm.Equals(form));
                                }

                                // A new feature is created only when no existing feature matches
                                // this form.
                                if (cadFormFeature == null)
                                {
                                    cadFormFeature = new TcCADFormFeature(form, formingType);
                                }

                                // These properties are overwritten on reused features as well, so
                                // the values from this build win over any stored earlier.
                                cadFormFeature.BendMethod = bendingMethod;
                                cadFormFeature.FormingType = formingType;
                                cadFormFeature.StrBendingMethod = bendingMethod.ToString();
                                cadFormFeature.FeatureProcessStatus = processStatus1;
                                // The feature is added before its tool type is worked out, so
                                // later forms can find it when they copy a tool type from an
                                // earlier form with the same parameters.
                                cadFeatures.Add(cadFormFeature);

                                // The return value tells whether the form already carries a
                                // FORM_TOOL_TYPE attribute; only when it does not is a tool type
                                // copied or looked up.
                                var formToolTypeResult = form.GetTextAttribute(
                                    "FORM_TOOL_TYPE",
                                    out formToolType);

                                // The provider is created once for the whole loop, so it is never
                                // null at this point.
                                if (cutTechnologyProvider != null && !formToolTypeResult)
                                {
                                    bool foldExists = false;
                                    // Every recorded form is checked, so if several match, the
                                    // tool type of the last match is the one kept.
                                    foreach (TcSheetMetalForm paramToolItem in paramToolMap)
                                    {
                                        // Two forms count as the same tool when their
                                        // FormParameters compare equal with ==.
                                        if (paramToolItem != null
                                            && paramToolItem.FormParameters == cadFormFeature.SheetMetalForm.FormParameters)
                                        {
                                            // Copies the tool attributes of the earlier matching
                                            // form onto the current form, so both carry the same
                                            // tool data.
                                            TcFormFeatureBuilderHelper
                                                .CopyFormToolAttributes(
                                                    paramToolItem,
                                                    cadFormFeature.SheetMetalForm);
                                            
                                            // The tool type is taken first from the earlier form's
                                            // feature, because that value may already be set even
                                            // when the attribute is not.
                                            var cadFeatureTemp =
                                                cadFeatures.Where(f => f.SheetMetalForm == paramToolItem).FirstOrDefault();
                                            if (cadFeatureTemp != null)
                                            {
                                                formToolType = cadFeatureTemp.FormToolType;
                                            }
                                            else
                                            {
                                                paramToolItem.GetTextAttribute(
                                                    "FORM_TOOL_TYPE",
                                                    out formToolType);
                                            };

                                            // A missing tool type becomes an empty string, so the
                                            // assignment below stores empty text rather than null.
                                            if (formToolType == null)
                                            {
                                                formToolType = string.Empty;
                                            }

                                            // Marks that the provider does not need to be queried
                                            // for this form.
                                            foldExists = true;
                                        }
                                    }

                                    // Only the first form of each parameter set reaches the
                                    // provider; the thickness comes from the CAD part when it has
                                    // a live component, otherwise from the modeler part.
                                    if (!foldExists)
                                    {
                                        // This form is added to the list only after its
                                        // description has been looked up, so it serves as the
                                        // source for later forms with equal parameters.
                                        formToolType = TcFormFeatureBuilderHelper.GetFormToolDescription(
                                            cutTechnologyProvider,
                                            cadFormFeature,
                                            GetPartThickness(cadPart, modelerPart).Value);
                                        paramToolMap.Add(cadFormFeature.SheetMetalForm);
                                    }
                                }

                                // A tool type already on the feature, for example from a reused
                                // CAD feature, is kept; only an empty one is filled from this
                                // build.
                                if (string.IsNullOrEmpty(cadFormFeature.FormToolType))
                                {
                                    cadFormFeature.FormToolType = formToolType;
                                }

                                // Set Form Outline
                                cadFormFeature.FormOutline = cadFormFeature.SheetMetalForm.GetFormProfileType();
                            }
                        }
                    }));
            }
            catch (TcServiceFacadeUtilityException serviceFacadeUtilityException)
            {
                // The exception is reported through the message utility and not rethrown, so the
                // build goes on with whatever form features were gathered.
                TcMessageUtility.ReportStatus(serviceFacadeUtilityException);
            }

            // The returned list holds only forms from this build, in input order; existing CAD
            // features whose form is no longer present are not included.
            return cadFeatures;
        }

        /// <summary>
        /// The prepare cad bend features.
        /// </summary>
        /// <param name="featureCount">
        /// The feature count.
        /// </param>
        /// <param name="cadPart">
        /// The cad part.
        /// </param>
        /// <param name="modelerPart">
        /// The modeler part.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private static IEnumerable<TcCADBendFeature> PrepareCadBendFeatures(
            IEnumerable<TcSheetMetalBend> sheetMetalBends,
            int featureCount,
            TcCADPart cadPart,
            TcModelerPart modelerPart)
        {
            // Bends that fail hem-style parsing are skipped, so this list can be shorter than the
            // bend input.
            var cadFeatures = new List<TcCADBendFeature>();
            // The command is run under the same name as the form preparation, and no exception is
            // caught here, so failures go to Build's caller.
            TcKernel.Execute(
                "PrepareCADForms",
                new TdCommandTask(
                    () =>
                    {
                        // Unlike the form path, there is no null or empty check here; the bend
                        // sequence is iterated as given.
                        foreach (var bend in sheetMetalBends)
                        {
                            string upperTapsString, lowerTapsString;
                            string upperToolType, lowerToolType;
                            string bendTypeString, bendMethodString, processStatusString, allowanceTypeString;

                            bend.GetTextAttribute(
                                "UPPER_TOOL_GROUP",
                                out upperTapsString);
                            bend.GetTextAttribute(
                                "LOWER_TOOL_GROUP",
                                out lowerTapsString);
                            bend.GetTextAttribute(
                                "UPPER_TOOL_TYPE",
                                out upperToolType);
                            bend.GetTextAttribute(
                                "LOWER_TOOL_TYPE",
                                out lowerToolType);
                            bend.GetTextAttribute("BEND_TYPE", out bendTypeString);
                            bend.GetTextAttribute(
                                "BENDING_METHOD",
                                out bendMethodString);

                            bend.GetTextAttribute(
                                "PROCESS_STATUS",
                                out processStatusString);

                            bend.GetTextAttribute(
                                "BEND_ALLOWANCE_TYPE", out allowanceTypeString);

                            // A bend without a process status is marked CURRENT_PROCESS, unlike
                            // forms, which start as PRE_PROCESS.
                            if (string.IsNullOrEmpty(processStatusString))
                            {
                                bend.SetTextAttribute(
                                    "PROCESS_STATUS",
                                    "CURRENT_PROCESS");
                            }

                            #region TcCADBendFeature

                            // The method starts as air bending and is then adjusted by the stored
                            // text, the bending type and the hem style, in that order.
                            TeBendingType bendingType = bend.GetBendingType();
                            var bendingMethod = TeBendingMethod.AirBending;

                            // Stored text such as "coining" goes through GetBendingMethod, which
                            // upper-cases it to "COINING" and gives the coining method.
                            if (!string.IsNullOrEmpty(bendMethodString))
                            {
                                bendingMethod = GetBendingMethod(bendMethodString);
                            }

                            // For large-radius bends the hem style replaces any method taken from
                            // the stored text.
                            if (bendingType == TeBendingType.LargeRadius)
                            {
                                try
                                {
                                    // The hem style's enum name must match a TeBendingMethod
                                    // member name exactly, or Enum.Parse throws ArgumentException.
                                    bendingMethod =
                                        (TeBendingMethod)
                                        Enum.Parse(typeof(TeBendingMethod), bend.GetHemStyle().ToString());
                                }
                                catch (ArgumentException)
                                {
                                    // The failing hem style is both shown to the user and written
                                    // to the log in English under the same message id.
                                    TcMessageUtility.ReportStatus(
                                        23311061,
                                        Common.Infrastructure.Logging.TeMessageType.Error,
                                        bend.GetHemStyle().ToString());
                                    TcMessageUtility.LogMessageInEnglish(
                                        23311061,
                                        Common.Infrastructure.Logging.TeLoggingLevel.Error,
                                        bend.GetHemStyle().ToString());
                                    bend.SetTextAttribute(
                                        "PROCESS_STATUS",
                                        "PRE_PROCESS");
                                    // The bend is marked PRE_PROCESS and left out of the result,
                                    // so no feature, allowance type or K-factor is set for it in
                                    // this build.
                                    continue;
                                }
                            }

                            // An ironing bend uses coining only when no method text is stored; a
                            // stored method is kept.
                            if (bendingType == TeBendingType.IroningBend && string.IsNullOrEmpty(bendMethodString))
                            {
                                bendingMethod = TeBendingMethod.Coining;
                            }
                            else if (bendingType == TeBendingType.SmallRadius)
                            {
                                // A small-radius bend always uses air bending, even when stored
                                // text named another method.
                                bendingMethod = TeBendingMethod.AirBending;
                            }

                            // An allowance type already stored is kept; otherwise a bend with an
                            // allowance override is marked for the bend table and any other bend
                            // for the bend deduction key.
                            if (string.IsNullOrEmpty(allowanceTypeString))
                            {
                                bend.SetTextAttribute(
                                    "BEND_ALLOWANCE_TYPE", 
                                    bend.BendAllowanceOverride.HasValue ? TeUnfoldStrategyType.BendTableAllowance.ToString() : TeUnfoldStrategyType.BendDeductionKey.ToString());
                            }

                            // Tells whether this bend was matched to a feature of the CAD part, so
                            // that no second feature is created for it.
                            bool isCadBendfeature = false;
                            TeWorkStep workStep = TcSheetMetalUtils.GetWorkStep(bend);

                            // An existing CAD part is searched only when it is valid; otherwise
                            // every bend gets a new feature.
                            if (cadPart != null && cadPart.IsValid)
                            {
                                // Matching uses Equals on the sheet-metal bend and takes the first
                                // hit.
                                TcCADBendFeature existingBendFeature = cadPart.Bends.Where(cadBendFeature => cadBendFeature.SheetMetalBend != null).Distinct().FirstOrDefault(
                                cadBendFeature => cadBendFeature.SheetMetalBend.Equals(bend));
                                // A reused feature gets the method, type, their text forms and the
                                // work step from this build, but its allowance, K-factor and tool
                                // steps are not worked out again.
                                if (existingBendFeature != null)
                                {
                                    existingBendFeature.BendMethod = bendingMethod;
                                    existingBendFeature.BendingType = bendingType;
                                    existingBendFeature.StrBendingType = bendingType.ToString();
                                    existingBendFeature.StrBendingMethod = bendingMethod.ToString();
                                    existingBendFeature.WorkStep = workStep;
                                    cadFeatures.Add(existingBendFeature);
                                    isCadBendfeature = true;
                                }
                            }

                            // The steps below are for bends without a matching CAD feature.
                            if (!isCadBendfeature)
                            {
                                // The stored BEND_TYPE is rewritten only when it differs from the
                                // type read from the geometry.
                                if (!bendingType.ToString().Equals(bendTypeString))
                                {
                                    bend.SetTextAttribute(
                                        "BEND_TYPE", bendingType.ToString());
                                }

                                // Thickness comes from the CAD part when it has a live component,
                                // otherwise from the modeler part.
                                var cadBendFeature = new TcCADBendFeature(
                                    bend,
                                    bendingMethod,
                                    bendingType,
                                    GetPartThickness(cadPart, modelerPart),
                                    workStep);
                                // Bend steps are set before the K-factor is worked out.
                                TcCADBendFeatureExtensionForToolType.SetBendSteps(cadBendFeature);
                                // Hem bends get their angle from a separate hem calculation; every
                                // other bend uses the angle of the sheet-metal bend.
                                var bendAngle = bend.GetSpaceClaimBendingType() == TeSpaceClaimBendType.HemsBend
                                    ? TcSpaceClaimSheetMetalBendUtils.CalCulateBendAngleForHems(bend.SheetMetalBend)
                                    : cadBendFeature.SheetMetalBend.GetBendAngle();
                                // The K-factor is derived from the feature's bend allowance, the
                                // bend angle, the bend radius and the thickness, so the allowance
                                // and radius must already be set by the constructor.
                                var kFactor =
                                    BendDeductionProvider.TcBendFactorCalculator.CalculateKFactorFromBendAllowance(
                                        cadBendFeature.BendAllowance.Value,
                                        bendAngle,
                                        cadBendFeature.BendRadius.Value,
                                        GetPartThickness(cadPart, modelerPart).Value);

                                cadBendFeature.KFactor = kFactor;
                                cadBendFeature.WorkStep = workStep;

                                cadFeatures.Add(cadBendFeature);
                            }
                            #endregion

                            featureCount++;
                        }
                    }));

            // Bends appear in input order, whether they were reused or newly created.
            return cadFeatures;
        }

        /// <summary>
        /// The prepare cad
        /// 2 d form features.
        /// </summary>
        /// <param name="modelerPart">
        /// The modeler part.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable"/>.
        /// </returns>
        private static IEnumerable<Tc2DFormFeature> Prepare2DFormFeatures(TcModelerPart modelerPart)
        {
            // Each call builds a new list; no 2D feature is reused from the CAD part.
            var formFeatures = new List<Tc2DFormFeature>();
            foreach (Ts2DFormProfile paramsSpaceClaim2DFormProfile in modelerPart.Get2DFormProfile())
            {
                // Profiles marked deleted are left out, so the result can be shorter than the
                // profile list.
                if (!paramsSpaceClaim2DFormProfile.IsDeleted)
                {
                    formFeatures.Add(new Tc2DFormFeature(paramsSpaceClaim2DFormProfile));
                }
            }

            return formFeatures;
        }

        /// <summary>
        /// The get bending method.
        /// </summary>
        /// <param name="bendingMethodStr">
        /// The bending method str.
        /// </param>
        /// <returns>
        /// The <see cref="TeBendingMethod"/>.
        /// </returns>
        private static TeBendingMethod GetBendingMethod(string bendingMethodStr)
        {
            // Air bending is the default whenever no case below matches.
            TeBendingMethod bendingMethodEnum = TeBendingMethod.AirBending;

            // The text is upper-cased with the invariant culture before matching. A null value, or
            // text matching no case, gives air bending.
            if (bendingMethodStr != null)
            {
                bendingMethodStr = bendingMethodStr.ToUpper(CultureInfo.InvariantCulture);
            }

            // Matching is exact after upper-casing: "hem_with_gap" becomes "HEM_WITH_GAP" and
            // gives HemWithGap, while "Hem With Gap" keeps its spaces and falls back to air
            // bending.
            switch (bendingMethodStr)
            {
                case "AIR_BENDING":
                    bendingMethodEnum = TeBendingMethod.AirBending;
                    break;
                case "COINING":
                    bendingMethodEnum = TeBendingMethod.Coining;
                    break;
                case "HEM_WITHOUT_GAP":
                    bendingMethodEnum = TeBendingMethod.HemWithoutGap;
                    break;
                case "HEM_WITH_GAP":
                    bendingMethodEnum = TeBendingMethod.HemWithGap;
                    break;
            }

            return bendingMethodEnum;
        }

        /// <summary>
        /// The get part thickness.
        /// </summary>
        /// <param name="cadPart">
        /// The cad part.
        /// </param>
        /// <param name="modelerPart">
        /// The modeler part.
        /// </param>
        /// <returns>
        /// The <see cref="TcLength"/>.
        /// </returns>
        private static TcLength GetPartThickness(TcCADPart cadPart, TcModelerPart modelerPart)
        {
            // The modeler part's thickness is the default when no usable CAD component exists.
            TcLength materialThickness = new TcLength(modelerPart.Thickness);
            // The CAD part's thickness replaces the modeler value only when the CAD part and its
            // component exist and the component is not deleted.
            if (cadPart != null && cadPart.Component != null && !cadPart.Component.IsDeleted)
            {
                materialThickness = cadPart.GetThickness();
                
            }

            // Form tool lookup and new bend features call this method, so both see the same
            // thickness source within a build.
            return materialThickness;
        }
        #endregion
    }
}
