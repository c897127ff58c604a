/*
 * Builds and refreshes bend tool assignment tables, which list each bend's upper and lower tool,
 * length and angle, for the active sheet metal part, either on a drawing sheet or on a datum plane
 * in the main part. Bends are first grouped by upper and lower tool category and then by tool
 * type, and every table builder, updater and GetBendIndex walks that same ordering, so the index
 * labels (A1, A2, B1, and so on) agree everywhere. A detailed table has one row per bend, while
 * the brief or consolidated form has one row per tool type, showing its longest bend and its bend
 * count. Tables and their host planes or sheets are tagged with a text attribute key. The update
 * methods later find tables by that key and rewrite, add or delete rows so that they match the
 * current bends.
 */
using SpaceClaim.Api.V16;
using SpaceClaim.Api.V16.Geometry;
using SpaceClaim.Api.V16.Modeler;
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.Command;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.AppFW.DocumentManagement;
using Valdano.DradaRio.AppFW.MVVM.ViewModel;
using Valdano.DradaRio.BoostDesign.Resources;
using Valdano.DradaRio.Interface.AppFW.AppFWInterface;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework.Extensions;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.Utilities
{
    public static class TcBendToolAssignmentTableHelper
    {
        /// <summary>
        /// These attribute keys tell detailed tables from consolidated ones and mark the planes and
        /// sheets that hold them. Lookups only test whether the key is present, so ATTRIBUTE_VALUE
        /// is never read back.
        /// </summary>
        const string TOOL_ASSIGNMENT_TABLE_ATTRIBUTE = "ToolAssignmentTableAttribute";
        const string TOOL_ASSIGNMENT_TABLE_OPTION1_ATTRIBUTE = "ToolAssignmentTableOption1Attribute";
        /// <summary>
        /// Both GetTableHeader and GetRowContent produce exactly this many entries, and the
        /// updaters only rewrite a row when its content count equals the table's column count.
        /// </summary>
        const int NUMBER_OF_COLUMNS = 5;
        const double TABLE_DIMENSION1 = 0.01;
        /// <summary>
        /// Also used by AdjustColumnWidth as the width allowed per character.
        /// </summary>
        const double TABLE_TEXT_FONTSIZE = 0.004;
        const double TABLE_DIMENSION2 = 0.06;
        const string ATTRIBUTE_VALUE = "True";

        /// <summary>
        /// Returns null when the part has no primary or coupled bends, and in that case nothing is
        /// created. When the active window shows a drawing sheet, the table goes on that sheet and
        /// the plane and location are ignored. Otherwise a new datum plane is created in the main
        /// part at the given plane to host the table.
        /// </summary>
        public static Table CreateToolAssignmentTable(bool isBrief, Plane plane, PointUV location)
        {
            // The part comes from the active document's edit data session, not from the window's
            // document, so both must refer to the same model.
            var part = GetCadPart();
            Table table = null;
            if (part.PrimaryAndCoupledBends.Keys.Any())
            {
                string[,] tableContent;
                string tableAttribute;
                if (isBrief)
                {
                    tableContent = GetConsolidatedTableContent(part);
                    tableAttribute = TOOL_ASSIGNMENT_TABLE_OPTION1_ATTRIBUTE;
                }
                else
                {
                    tableContent = GetTableContent(part);
                    tableAttribute = TOOL_ASSIGNMENT_TABLE_ATTRIBUTE;
                }

                if (Window.ActiveWindow.SceneContext.Context is DrawingSheet drawingSheet)
                {
                    table = Table.Create(drawingSheet, location, LocationPoint.TopLeft, TABLE_DIMENSION1,
                        TABLE_DIMENSION2, TABLE_TEXT_FONTSIZE, tableContent);
                    // The tag on the sheet or plane and the tag on the table itself are both
                    // needed. GetToolAssignmentTables first selects datum planes by the tag, and
                    // GetTables then selects tables by their own tag.
                    drawingSheet.SetTextAttribute(tableAttribute, ATTRIBUTE_VALUE);
                }
                else
                {
                    var tablePlane = DatumPlane.Create(Window.ActiveWindow.Document.MainPart,
                        Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TABLE_PLANE_LABLE, plane);
                    table = Table.Create(tablePlane, location, LocationPoint.TopLeft, TABLE_DIMENSION1, TABLE_DIMENSION2,
                        TABLE_TEXT_FONTSIZE, tableContent);
                    tablePlane.SetTextAttribute(tableAttribute, ATTRIBUTE_VALUE);
                }

                // Formatting must come after creation, because it reads the header text in each
                // column's first cell to decide alignment.
                FormatTableColumns(table);
                ((DocObject)table).SetTextAttribute(tableAttribute, ATTRIBUTE_VALUE);
            }

            return table;
        }

        /// <summary>
        /// Builds one header row plus one row per tool type, lettered A, B, C and so on in group
        /// order. For example, three bends that share a tool type produce a single row showing the
        /// longest of the three and a quantity of 3.
        /// </summary>
        private static string[,] GetConsolidatedTableContent(TcCADPart cadPart)
        {
            var bendToolGroups = GetBendToolGroups(cadPart.PrimaryAndCoupledBends.Keys);
            // This is a lazy query over the list of groups, so Count() and the foreach below both
            // enumerate it again. They see the same sequence only because GetBendToolGroups
            // returns a materialised list.
            var bendToolTypes = bendToolGroups.SelectMany(bendToolGroup => bendToolGroup.BendToolTypes);

            string[,] tableContent = new string[bendToolTypes.Count() + 1, NUMBER_OF_COLUMNS];
            var tableHeader = GetTableHeader(true);
            for (int i = 0; i < tableHeader.Length; i++)
            {
                tableContent[0, i] = tableHeader.ElementAt(i);
            }

            int alphabetCount = 1;
            var alphabet = IntToLetters(alphabetCount);
            int contentRowIndex = 1;
            foreach (var bendToolType in bendToolTypes)
            {
                // Only the longest associated bend supplies the tool names and length for the row.
                // The total number of associated bends becomes the quantity column.
                var bendFeature = bendToolType.AssociatedBendFeatures
                    .OrderByDescending(bendFeature => bendFeature.Length.Value).First();
                var rowContent = GetRowContent(alphabet, bendFeature, bendToolType.AssociatedBendFeatures.Count(),
                    true, cadPart);
                for (int j = 0; j < rowContent.Count(); j++)
                {
                    tableContent[contentRowIndex, j] = rowContent.ElementAt(j);
                }

                contentRowIndex += 1;
                alphabetCount += 1;
                alphabet = IntToLetters(alphabetCount);
            }

            return tableContent;
        }

        /// <summary>
        /// Builds the detailed table: one row per bend. Each tool type gets the next letter, and
        /// each bend within it gets a 1-based number, so a first tool type with two bends and a
        /// second with one gives A1, A2 and B1.
        /// </summary>
        private static string[,] GetTableContent(TcCADPart cadPart)
        {
            var bends = cadPart.PrimaryAndCoupledBends.Keys;
            // The array is sized from every primary bend, but rows are only filled for bends that
            // GetBendToolGroups keeps.
            string[,] tableContent = new string[bends.Count() + 1, NUMBER_OF_COLUMNS];
            var tableHeader = GetTableHeader(false);
            for (int i = 0; i < tableHeader.Length; i++)
            {
                tableContent[0, i] = tableHeader.ElementAt(i);
            }

            var bendToolGroups = GetBendToolGroups(bends);
            int alphabetCount = 1;
            var alphabet = IntToLetters(alphabetCount);
            int contentRowIndex = 1;
            foreach (var bendToolGroup in bendToolGroups)
            {
                int bendFeatureNumber = 1;
                foreach (var bendToolType in bendToolGroup.BendToolTypes)
                {
                    foreach (var bendFeature in bendToolType.AssociatedBendFeatures)
                    {
                        var rowContent = GetRowContent(alphabet + bendFeatureNumber.ToString(), bendFeature, 1, false,
                            cadPart);
                        for (int j = 0; j < rowContent.Count(); j++)
                        {
                            tableContent[contentRowIndex, j] = rowContent.ElementAt(j);
                        }

                        contentRowIndex += 1;
                        bendFeatureNumber += 1;
                    }
                    // Both the number and the letter advance per tool type, not per category
                    // group. The reset at the top of the group loop therefore has no further
                    // effect.
                    bendFeatureNumber = 1;
                    alphabetCount += 1;
                    alphabet = IntToLetters(alphabetCount);
                }
            }

            return tableContent;
        }

        /// <summary>
        /// Groups are kept in the order in which their categories are first met while walking the
        /// bends. Bends whose underlying sheet metal bend is deleted are skipped entirely. Each
        /// kept bend is wrapped in its own tool-type entry before that entry is attached to a
        /// group.
        /// </summary>
        private static IEnumerable<TsBendToolGroup> GetBendToolGroups(IEnumerable<TcCADBendFeature> bends)
        {
            var bendToolGroups = new List<TsBendToolGroup>();

            foreach (var bendFeature in bends)
            {
                if (!bendFeature.SheetMetalBend.SheetMetalBend.IsDeleted)
                {
                    var toolGroup = new TsBendToolGroup(bendFeature.UpperToolCategory, bendFeature.LowerToolCategory);
                    var bendFeatureToolType = new TsBendFeatureToolTypes(bendFeature.UpperToolType,
                        bendFeature.LowerToolType);
                    bendFeatureToolType.AddBendFeature(bendFeature);
                    // Matching an existing group relies on how TsBendToolGroup compares two
                    // instances built from the same categories. The else branch assumes exactly
                    // one match, because Single throws if there are none or several.
                    if (!bendToolGroups.Contains(toolGroup))
                    {
                        toolGroup.AddBendToolTypes(bendFeatureToolType);
                        bendToolGroups.Add(toolGroup);
                    }
                    else
                    {
                        bendToolGroups.Single(tg => tg == toolGroup).AddBendToolTypes(bendFeatureToolType);
                    }
                }
            }
            return bendToolGroups;
        }

        /// <summary>
        /// The column order is fixed as index, upper tool, lower tool, length, then angle. The
        /// consolidated form replaces the last two headers with maximum length and quantity.
        /// </summary>
        private static string[] GetTableHeader(bool isConsolidated)
        {
            var bendLengthHeader = Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_BENDLENGTH_HEADER;
            var bendAngleHeader = Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_BENDANGLE_HEADER;

            if (isConsolidated)
            {
                bendLengthHeader = Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_MAXIMUMLENGTH_HEADER;
                bendAngleHeader = Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_QUANTITY_HEADER + " ";
            }
            // FormatTableColumns identifies the tool type columns by comparing header text with
            // these same resource strings, so changing the upper or lower header text here also
            // changes alignment.
            string[] tableHeader = new string[NUMBER_OF_COLUMNS]
            {
                Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_INDEX_HEADER,
                Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_UPPERTOOLTYPE_HEADER,
                Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_LOWERTOOLTYPE_HEADER,
                bendLengthHeader,
                bendAngleHeader
            };
            return tableHeader;
        }

        /// <summary>
        /// Returns five strings in header order. For the consolidated table the fifth is the count
        /// that was passed in; for the detailed table it is the signed bend angle.
        /// </summary>
        private static IEnumerable<string> GetRowContent(string alphabet, TcCADBendFeature bend,
            int associatedBendsCount, bool isCollapsedTable, TcCADPart cadPart)
        {
            var rowContent = new List<string> { alphabet };
            string upperToolType;
            // A missing tool type falls back to the tool category, and a missing category falls
            // back to the "none" resource text. The lower tool below follows the same rule.
            if (string.IsNullOrEmpty(bend.UpperToolType))
            {
                upperToolType = string.IsNullOrEmpty(bend.UpperToolCategory)
                    ? CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE
                    : bend.UpperToolCategory;
            }
            else
            {
                upperToolType = bend.UpperToolType;
            }
            rowContent.Add(upperToolType);
            string lowerToolType;
            if (string.IsNullOrEmpty(bend.LowerToolType))
            {
                lowerToolType = string.IsNullOrEmpty(bend.LowerToolCategory)
                    ? CADViewModelResource.UPPER_LOWER_TOOLTYPE_NONE
                    : bend.LowerToolCategory;
            }
            else
            {
                lowerToolType = bend.LowerToolType;
            }
            rowContent.Add(lowerToolType);

            var bendLength = bend.Length;
            // A stored length equal to zero (within TcAccuracy's tolerance) is replaced by a
            // length measured from the sheet metal bend. This is only done while the part's
            // component exists and is not deleted.
            if (TcAccuracy.EqualLengths(bendLength.Value, 0d) && cadPart != null && cadPart.Component != null &&
                !cadPart.Component.IsDeleted)
            {
                bendLength = new TcLength(cadPart.GetBendLenth(bend.SheetMetalBend.SheetMetalBend));
            }

            // RemoveWhiteSpace strips spaces from the unit-converted text before it goes into a
            // cell.
            var bentLengthUserUnit = RemoveWhiteSpace(bendLength.ConvertToUserUnit());
            rowContent.Add(bentLengthUserUnit);

            if (!isCollapsedTable)
            {
                var bendAngle = bend.BendAngle;
                var anchorFace = cadPart.GetAnchorFace();
                // The angle is negated when the bend, seen from the part's anchor face, goes in
                // DirectionB, so 90 becomes -90. Without an anchor face the stored angle is used
                // unchanged.
                if (anchorFace != null &&
                    bend.SheetMetalBend.GetBendDirection(anchorFace.SCFace.Face) == TeBendDirection.DirectionB)
                {
                    bendAngle = new TcAngle(-1 * bend.BendAngle.Value);
                }

                var bentAngleUserUnit = RemoveWhiteSpace(bendAngle.ConvertToUserUnit());
                rowContent.Add(bentAngleUserUnit);
            }
            else
            {
                rowContent.Add(associatedBendsCount.ToString());
            }

            return rowContent;
        }

        /// <summary>
        /// Main-part tables are refreshed before drawing sheet tables, and both run inside one task
        /// of the registered command manager.
        /// </summary>
        public static void UpdateToolAssignmentTable(TcCADPart cadPart)
        {
            TcComponentRegistry.Instance.GetRegisteredComponent<TiCommandManager>()
                .ExecuteTask("UpdateTable", () =>
                {
                    UpdateMainPartTables(cadPart);
                    UpdateDrawingSheetTables(cadPart);
                });
        }

        /// <summary>
        /// Returns the label that the detailed table would show for this bend, or an empty string
        /// if its sheet metal bend is deleted. If no label is found, the result stays at the bend's
        /// 1-based position in cadPart.Bends; a bend missing from Bends gives "0".
        /// </summary>
        public static string GetBendIndex(TcCADPart cadPart, TcCADBendFeature bendFeature)
        {
            string bendIndex = string.Empty;

            if (!bendFeature.SheetMetalBend.SheetMetalBend.IsDeleted)
            {
                bendIndex = (cadPart.Bends.ToList().IndexOf(bendFeature) + 1).ToString();
                var bendToolGroups = GetBendToolGroups(cadPart.PrimaryAndCoupledBends.Keys);

                var primaryBendFeature = bendFeature;
                // A coupled bend is not a key of PrimaryAndCoupledBends, so it is mapped to the
                // primary bend whose coupled list contains it and is given that primary's label.
                if (!cadPart.PrimaryAndCoupledBends.Keys.Contains(bendFeature) &&
                    cadPart.Bends.Contains(bendFeature))
                {
                    foreach (var bend in cadPart.PrimaryAndCoupledBends.Keys)
                    {
                        if (cadPart.PrimaryAndCoupledBends[bend].Contains(bendFeature))
                        {
                            primaryBendFeature = bend;
                            break;
                        }
                    }
                }

                // This walk must follow the same group, tool type and bend order as
                // GetTableContent and UpdateToolAssignmentTable; otherwise labels would not match
                // the table rows.
                int alphabetCount = 1;
                var alphabet = IntToLetters(alphabetCount);
                foreach (var bendToolGroup in bendToolGroups)
                {
                    int bendFeatureNumber = 1;
                    foreach (var bendToolType in bendToolGroup.BendToolTypes)
                    {
                        foreach (var bend in bendToolType.AssociatedBendFeatures)
                        {
                            string tableIndex = $"{alphabet}{bendFeatureNumber.ToString()}";
                            bendFeatureNumber += 1;
                            if (object.Equals(bend, primaryBendFeature))
                            {
                                bendIndex = tableIndex;
                                // The break only leaves the innermost loop, and the outer loops
                                // keep running. That is harmless because a bend belongs to only
                                // one tool-type entry, so bendIndex is not overwritten again.
                                break;
                            }
                        }

                        bendFeatureNumber = 1;
                        alphabetCount += 1;
                        alphabet = IntToLetters(alphabetCount);
                    }
                }

            }

            return bendIndex;
        }

        /// <summary>
        /// Only datum planes of the part's root are searched here. Each detailed table is rebuilt
        /// per bend, and each consolidated table per tool type.
        /// </summary>
        private static void UpdateMainPartTables(TcCADPart cadPart)
        {
            var tableMap = GetToolAssignmentTables(cadPart);
            if (tableMap != null && tableMap.Any())
            {
                foreach (var tables in tableMap)
                {
                    if (tables.Key.Equals(TOOL_ASSIGNMENT_TABLE_ATTRIBUTE) && tables.Value.Any())
                    {
                        foreach (var table in tables.Value)
                        {
                            UpdateToolAssignmentTable(cadPart, table);
                        }
                    }
                    else if (tables.Key.Equals(TOOL_ASSIGNMENT_TABLE_OPTION1_ATTRIBUTE) && tables.Value.Any())
                    {
                        foreach (var table in tables.Value)
                        {
                            UpdateConsolidatedTable(cadPart, table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a map with at most two keys, one per attribute, and a key is present only when
        /// at least one tagged plane holds a table. Tables are then filtered again by the tag on
        /// the table itself, so an untagged table on a tagged plane is left out.
        /// </summary>
        private static IDictionary<string, IEnumerable<Table>> GetToolAssignmentTables(TcCADPart cadPart)
        {
            var part = cadPart.Component.SpaceClaimComponent.Component.Content.Root as SpaceClaim.Api.V16.Part;
            var tableMap = new Dictionary<string, IEnumerable<Table>>();

            var datumPlanesWithToolAssignmentTable = part.DatumPlanes.Where(plane =>
                plane.TextAttributes.ContainsKey(TOOL_ASSIGNMENT_TABLE_ATTRIBUTE) && plane.Tables.Any()).ToList();
            if (datumPlanesWithToolAssignmentTable.Any())
            {
                var toolAssignmentTables = GetTables(datumPlanesWithToolAssignmentTable,
                    TOOL_ASSIGNMENT_TABLE_ATTRIBUTE);
                tableMap.Add(TOOL_ASSIGNMENT_TABLE_ATTRIBUTE, toolAssignmentTables);
            }

            var datumPlanesWithToolAssignmentTableOption1 = part.DatumPlanes.Where(plane =>
                plane.TextAttributes.ContainsKey(TOOL_ASSIGNMENT_TABLE_OPTION1_ATTRIBUTE) &&
                plane.Tables.Any()).ToList();
            if (datumPlanesWithToolAssignmentTableOption1.Any())
            {
                var toolAssignmentTables = GetTables(datumPlanesWithToolAssignmentTableOption1, 
                    TOOL_ASSIGNMENT_TABLE_OPTION1_ATTRIBUTE);
                tableMap.Add(TOOL_ASSIGNMENT_TABLE_OPTION1_ATTRIBUTE, toolAssignmentTables);
            }

            return tableMap;
        }

        /// <summary>
        /// Drawing sheets come from the document that owns the part's root. Nothing happens when
        /// that root is not a Part, when there is no document, or when the document has no drawing
        /// sheets.
        /// </summary>
        private static void UpdateDrawingSheetTables(TcCADPart cadPart)
        {
            if (cadPart.Component.SpaceClaimComponent.Component.Content.Root is SpaceClaim.Api.V16.Part part)
            {
                var doc = (part).Document;
                if (doc != null && doc.DrawingSheets.Any())
                {
                    var drawingSheets = doc.DrawingSheets;
                    if (drawingSheets.Any())
                    {
                        var toolAssignmentTables = GetTables(drawingSheets, TOOL_ASSIGNMENT_TABLE_ATTRIBUTE);
                        foreach (var table in toolAssignmentTables)
                        {
                            UpdateToolAssignmentTable(cadPart, table);
                        }
                    }

                    drawingSheets = doc.DrawingSheets;
                    if (drawingSheets.Any())
                    {
                        var toolAssignmentTablesOption1 = 
                            GetTables(drawingSheets, TOOL_ASSIGNMENT_TABLE_OPTION1_ATTRIBUTE);
                        foreach (var table in toolAssignmentTablesOption1)
                        {
                            UpdateConsolidatedTable(cadPart, table);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Brings a detailed table in line with the current bends. First, surplus rows at the
        /// bottom are deleted; for example, 6 rows (header plus 5) with 3 bends gives 6 - 1 - 3 = 2
        /// deletions. Then rows from index 1 are overwritten in place, and missing rows are
        /// inserted at the end. Row 0 is treated as the header and is never touched.
        /// </summary>
        private static void UpdateToolAssignmentTable(TcCADPart cadPart, Table theTable)
        {
            int columnCount = theTable.Columns.Count;

            var bendToolGroups = GetBendToolGroups(cadPart.PrimaryAndCoupledBends.Keys).ToList();
            var associatedBends = bendToolGroups.SelectMany(tg => tg.BendToolTypes)
                .SelectMany(bendtoolType => bendtoolType.AssociatedBendFeatures);
            int rowIndexDifference = theTable.Rows.Count - 1 - associatedBends.Count();
            if (rowIndexDifference > 0)
            {
                for (int i = 0; i < rowIndexDifference; i++)
                {
                    theTable.Rows.Last().Delete();
                }
            }

            int alphabetCount = 1;
            var alphabet = IntToLetters(alphabetCount);
            int rowCount = 1;
            foreach (var bendToolGroup in bendToolGroups)
            {
                int bendFeatureNumber = 1;
                foreach (var bendToolType in bendToolGroup.BendToolTypes)
                {
                    foreach (var bend in bendToolType.AssociatedBendFeatures)
                    {
                        var updatedRowContent = GetRowContent(alphabet + bendFeatureNumber.ToString(), bend, 1, false,
                            cadPart).ToList();
                        // A table whose column count is not five never matches, so its rows are
                        // left unchanged. The row counter still advances, so later bends stay on
                        // their own rows.
                        if (updatedRowContent.Count == columnCount)
                        {
                            if (theTable.Rows.Count > rowCount)
                            {
                                var tableRow = theTable.Rows[rowCount];
                                for (int j = 0; j < columnCount; j++)
                                {
                                    int endIndex = tableRow.Cells[j].EndIndex;
                                    // All text in the cell, from 0 to EndIndex, is replaced, so
                                    // the old value does not remain in front of or after the new
                                    // one.
                                    tableRow.Cells[j].ReplaceText(0, endIndex, updatedRowContent.ElementAt(j));
                                }
                            }
                            else
                            {
                                // New rows take the first row's height, and FormatRowCells then
                                // copies each column's first-cell alignment onto them.
                                var tableRow = theTable.InsertRow(rowCount, theTable.Rows.First().Height);
                                for (int j = 0; j < columnCount; j++)
                                {
                                    tableRow.Cells[j].InsertText(0, updatedRowContent.ElementAt(j));
                                }
                                FormatRowCells(tableRow, theTable);
                            }
                        }
                        bendFeatureNumber += 1;
                        rowCount += 1;
                    }

                    bendFeatureNumber = 1;
                    alphabetCount = alphabetCount + 1;
                    alphabet = IntToLetters(alphabetCount);
                }
            }
        }

        /// <summary>
        /// Same row reconciliation as the detailed update, but the expected row count is the number
        /// of tool types, and each row is built from the longest bend of its tool type, with the
        /// bend count in the last column.
        /// </summary>
        private static void UpdateConsolidatedTable(TcCADPart cadPart, Table theTable)
        {
            int columnCount = theTable.Columns.Count;

            var bendToolGroups = GetBendToolGroups(cadPart.PrimaryAndCoupledBends.Keys);
            var bendToolTypes = bendToolGroups.SelectMany(tg => tg.BendToolTypes);
            int rowIndexDifference = theTable.Rows.Count() - 1 - bendToolTypes.Count();
            if (rowIndexDifference > 0)
            {
                for (int i = 0; i < rowIndexDifference; i++)
                {
                    theTable.Rows.Last().Delete();
                }
            }

            int alphabetCount = 1;
            var alphabet = IntToLetters(alphabetCount);
            int rowCount = 1;
            foreach (var bendToolType in bendToolTypes)
            {
                var bendFeature = bendToolType.AssociatedBendFeatures
                    .OrderByDescending(bendFeature => bendFeature.Length.Value).ToList().First();
                var updatedRowContent = GetRowContent(alphabet, bendFeature, bendToolType.AssociatedBendFeatures.Count(),
                    true, cadPart);
                if (updatedRowContent.Count() == columnCount)
                {
                    if (theTable.Rows.Count > rowCount)
                    {
                        var tableRow = theTable.Rows[rowCount];
                        for (int j = 0; j < columnCount; j++)
                        {
                            int endIndex = tableRow.Cells[j].EndIndex;
                            tableRow.Cells[j].ReplaceText(0, endIndex, updatedRowContent.ElementAt(j));
                        }
                    }
                    else
                    {
                        var tableRow = theTable.InsertRow(rowCount, theTable.Rows.First().Height);
                        for (int j = 0; j < columnCount; j++)
                        {
                            tableRow.Cells[j].InsertText(0, updatedRowContent.ElementAt(j));
                        }
                        FormatRowCells(tableRow, theTable);
                    }
                }
                rowCount += 1;
                alphabetCount = alphabetCount + 1;
                alphabet = IntToLetters(alphabetCount);
            }
        }

        /// <summary>
        /// Only the plain space character is removed, so "90 °" becomes "90°"; tabs and other
        /// whitespace are kept.
        /// </summary>
        private static string RemoveWhiteSpace(string input)
        {
            string result = input;
            if (input.Contains(" "))
            {
                result = input.Replace(" ", string.Empty);
            }
            return result;
        }

        /// <summary>
        /// Column widths are set first. Every cell of each column, header included, is then
        /// left-aligned, except in the two tool type columns, which are recognised by the exact
        /// header text in their first cell.
        /// </summary>
        private static void FormatTableColumns(Table table)
        {
            AdjustColumnWidth(table);
            var tableColumns = table.Columns.Where(column =>
                !column.Cells.First().Callouts.First().Text.Equals(Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_UPPERTOOLTYPE_HEADER) &&
                !column.Cells.First().Callouts.First().Text.Equals(Valdano.DradaRio.BoostDesign.Resources.CadViewResources.TOOL_ASSIGNMENT_TABLE_LOWERTOOLTYPE_HEADER));

            if (tableColumns.Any())
            {
                foreach (var column in tableColumns)
                {
                    foreach (var cell in column.Cells)
                    {
                        cell.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                }
            }
        }

        /// <summary>
        /// The PDM part object is read from the data session of the active document opened in the
        /// edit technology context.
        /// </summary>
        private static TcCADPart GetCadPart()
        {
            var documentManager = TcComponentRegistry.Instance.GetRegisteredComponent<TiDocumentManager>();
            var documentSession = TcComponentRegistry.Instance.GetRegisteredComponent<TiDataSessionManager>()
                    .GetDataSession(documentManager.ActiveDocument.Uri, TeTechnologyContext.Edit);

            return documentSession.DataScope.GetPDMObject<TcCADPart>();
        }

        /// <summary>
        /// Copies each column's first-cell (header) alignment to the matching cell of the row. The
        /// row is left unchanged if its cell count differs from the column count.
        /// </summary>
        private static void FormatRowCells(TableRow row, Table table)
        {
            int index = 0;
            if (row.Cells.Count == table.Columns.Count)
            {
                foreach (var column in table.Columns)
                {
                    var alignment = column.Cells[0].HorizontalAlignment;
                    row.Cells[index].HorizontalAlignment = alignment;
                    index += 1;
                }
            }
        }

        /// <summary>
        /// Width equals the longest callout text in the column multiplied by the font size, so a
        /// longest entry of 12 characters gives 12 × 0.004 = 0.048. Every cell must have at least
        /// one callout, or First throws.
        /// </summary>
        private static void AdjustColumnWidth(Table table)
        {
            foreach (var column in table.Columns)
            {
                int charLength = column.Cells.OrderByDescending(cell => cell.Callouts.First().Text.Length)
                    .First().Callouts.First().Text.Length;
                column.Width = charLength * TABLE_TEXT_FONTSIZE;
            }
        }

        /// <summary>
        /// Accepts any annotation parent, which is why datum planes can be passed as well as
        /// drawing sheets. The tag is checked on each table's Master, and the masters are what is
        /// returned.
        /// </summary>
        private static IEnumerable<Table> GetTables(IEnumerable<IAnnotationParent> drawingSheets, string attributeName)
        {
            var tables = new List<Table>();
            foreach (var drawingSheet in drawingSheets)
            {
                if (drawingSheet.Tables.Any())
                {
                    var tablesWithAttribute = drawingSheet.Tables
                        .Where(table => table.Master.TextAttributes.ContainsKey(attributeName)).ToList();
                    if (tablesWithAttribute.Any())
                    {
                        var convertedTables = tablesWithAttribute.Select(tab => tab.Master);
                        tables.AddRange(convertedTables);
                    }
                }
            }
            return tables;
        }

        /// <summary>
        /// Converts a 1-based number to column-style letters: 1 gives A, 26 gives Z and 27 gives
        /// AA. For 28, (28 - 1) % 26 = 1 gives B and (28 - 2) / 26 = 1; then 0 gives A, so the
        /// result is "AB". Zero or negative input returns an empty string.
        /// </summary>
        private static string IntToLetters(int index)
        {
            string id = string.Empty;

            decimal a = index;
            while (a > 0)
            {
                var Modulo = (a - 1) % 26;
                id = (char)(65 + Modulo) + id.ToString();
                // Subtracting Modulo + 1 before dividing makes the division exact, which keeps the
                // decimal arithmetic free of fractions.
                a = (a - (Modulo + 1)) / 26;
            }

            return id;
        }
    }
}
