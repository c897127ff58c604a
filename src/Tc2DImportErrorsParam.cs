/*
 * Holds the data for one 2D import issue as a serializable task parameter: wire curves, marker
 * positions or typed error elements, plus an issue category and issue type. Each of the three
 * value constructors fills one collection from its argument and starts the other two as new empty
 * lists. The container constructor reads back the keys that TtngSerialize writes and turns the
 * stored Int32 values back into the enums. Equals compares the category, the type and the
 * collection contents, and GetHashCode uses the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework;
using Valdano.DradaRio.Common.TtngSerializerInterface;
using Valdano.DradaRio.ImportExport.Api;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.TaskFramework;
using Valdano.DradaRio.BoostDesign.Utilities;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// class for tasks related to BoostImportSubTasks
    /// adding error elements to task param
    /// </summary>
    public class Tc2DImportErrorsParam : TcTaskParam
    {
        /// <summary>
        /// Takes wire curves as the task objects; marker positions and error elements start empty.
        /// </summary>
        public Tc2DImportErrorsParam(IEnumerable<TcWireCurve> taskObjects, TeIssueCategory issueCategory, TeIssueType issueType)
        {
            this.TaskObjects = taskObjects;
            this.IssueCategory = issueCategory;
            this.IssueType = issueType;
            this.MarkerPositions = new List<TcPosition>();
            this.ErrorElements = new List<Ti2DImportErrorElement>();
        }

        /// <summary>
        /// Takes typed error elements; task objects and marker positions start empty.
        /// </summary>
        public Tc2DImportErrorsParam(IEnumerable<Ti2DImportErrorElement> errorElements, TeIssueCategory issueCategory, TeIssueType issueType)
        {
            this.TaskObjects = new List<TcWireCurve>();
            this.IssueCategory = issueCategory;
            this.IssueType = issueType;
            this.MarkerPositions = new List<TcPosition>();
            this.ErrorElements = errorElements;
        }

        /// <summary>
        /// Takes positions as marker positions, despite the parameter name; task objects and error
        /// elements start empty.
        /// </summary>
        public Tc2DImportErrorsParam(IEnumerable<TcPosition> taskObjects, TeIssueCategory issueCategory, TeIssueType issueType)
        {
            this.TaskObjects = new List<TcWireCurve>();
            this.IssueCategory = issueCategory;
            this.IssueType = issueType;
            this.MarkerPositions = taskObjects;
            this.ErrorElements = new List<Ti2DImportErrorElement>();
        }

        /// <summary>
        /// Each collection starts as an empty list and is replaced only when the container returns
        /// a collection for its key, so a missing key still yields an empty sequence.
        /// </summary>
        public Tc2DImportErrorsParam(TiSerializationContainer container)
            : base(container)
        {
            this.TaskObjects = new List<TcWireCurve>();
            TiSerializableCollection<TcWireCurve> collection = container.GetCollection<TcWireCurve>("TaskObjects");
            if (collection != null)
            {
                TaskObjects = collection;
            }

            // TtngSerialize stores the enums as Int32, so the casts turn those values back into
            // the enum types.
            this.IssueCategory = (TeIssueCategory)container.GetInt32("IssueCategory");
            this.IssueType = (TeIssueType)container.GetInt32("IssueType");

            this.MarkerPositions = new List<TcPosition>();
            TiSerializableCollection<TcPosition> col = container.GetCollection<TcPosition>("MarkerPositions");
            if (col != null)
            {
                MarkerPositions = col;
            }
            this.ErrorElements = new List<Ti2DImportErrorElement>();
            TiSerializableCollection<Ti2DImportErrorElement> ccol = container.GetCollection<Ti2DImportErrorElement>("ErrorElements");
            if (ccol != null)
            {
                this.ErrorElements = ccol;
            }
        }

        public IEnumerable<TcWireCurve> TaskObjects { get; private set; }

        public IEnumerable<TcPosition> MarkerPositions { get; private set; }
        public IEnumerable<Ti2DImportErrorElement> ErrorElements { get; private set; }

        public TeIssueCategory IssueCategory { get; private set; }

        public TeIssueType IssueType { get; private set; }

        /// <summary>
        /// Fixed identifier for this parameter type; a new Guid is built on each access, but its
        /// value is always the same.
        /// </summary>
        public override Guid TypeGuid
        {
            get { return new Guid("0E84692C-FAEF-482F-A901-92E8ADEE3AF3"); }
        }

        /// <summary>
        /// Writes the same five keys the container constructor reads, then lets the base class add
        /// its own values; the key strings must stay in step with that constructor.
        /// </summary>
        public override void TtngSerialize(TiSerializationContainer container)
        {
            container.AddValue("TaskObjects", TaskObjects);

            container.AddValue("IssueCategory", (Int32)this.IssueCategory);
            container.AddValue("IssueType", (Int32)this.IssueType);
            container.AddValue("MarkerPositions", this.MarkerPositions);

            container.AddValue("ErrorElements", ErrorElements);

            base.TtngSerialize(container);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Tc2DImportErrorsParam otherErrorParam = obj as Tc2DImportErrorsParam;
            if (otherErrorParam == null)
            {
                return false;
            }

            if (this.IssueCategory != otherErrorParam.IssueCategory)
            {
                return false;
            }

            if (this.IssueType != otherErrorParam.IssueType)
            {
                return false;
            }

            // Count checks run before any content comparison, so collections of different length
            // fail early; MarkerPositions is compared by count only.
            if (this.TaskObjects.Count() != otherErrorParam.TaskObjects.Count())
            {
                return false;
            }

            if (this.MarkerPositions.Count() != otherErrorParam.MarkerPositions.Count())
            {
                return false;
            }

            if (this.ErrorElements.Count() != otherErrorParam.ErrorElements.Count())
            {
                return false;
            }

            // Wire curves must match in the same order, each compared with its own Equals.
            if (!this.TaskObjects.SequenceEqual(otherErrorParam.TaskObjects))
            {
                return false;
            }

            //Tested Line
            var elemLines = this.ErrorElements.OfType<Tc2DImportErrorElementLine>().ToList();
            var elemLines2 = otherErrorParam.ErrorElements.OfType<Tc2DImportErrorElementLine>().ToList();
            // Each line element of this instance is removed from a copy of the other's line
            // elements, and the loop stops at the first element that is not found; anything left
            // in the copy means a mismatch. Example: this {L1, L2} against other {L2, L1} empties
            // the copy and passes, while other {L1, L3} leaves L3 and returns false.
            foreach (Tc2DImportErrorElementLine elem in elemLines)
            {
                if (!elemLines2.Remove(elem))
                {
                    break;
                }
            }

            if (elemLines2.Any())
            {
                return false;
            }

            //Tested Arcs
            var elemArcs = this.ErrorElements.OfType<Tc2DImportErrorElementArc>().ToList();
            var elemArcs2 = otherErrorParam.ErrorElements.OfType<Tc2DImportErrorElementArc>().ToList();
            // Arcs are matched the same way as lines, so their order does not matter.
            foreach (Tc2DImportErrorElementArc elem in elemArcs)
            {
                if (!elemArcs2.Remove(elem))
                {
                    break;
                }
            }

            if (elemArcs2.Any())
            {
                return false;
            }

            //Tested Circles
            var elemCircles = this.ErrorElements.OfType<Tc2DImportErrorElementCircle>().ToList();
            var elemCircles2 = otherErrorParam.ErrorElements.OfType<Tc2DImportErrorElementCircle>().ToList();
            // Circles follow the same pattern; error elements of any other type are checked only
            // through the overall count above.
            foreach (Tc2DImportErrorElementCircle elem in elemCircles)
            {
                if (!elemCircles2.Remove(elem))
                {
                    break;
                }
            }

            if (elemCircles2.Any())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the base class hash and does not combine the fields compared in Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
