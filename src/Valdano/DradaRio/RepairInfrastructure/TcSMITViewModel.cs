using System.Collections.Generic;
using System.Linq;
using DigitalRune.Linq;
using SpaceClaim.Api.V16;
using Valdano.DradaRio.CoreComponents.MVVMLib;

namespace Valdano.DradaRio.RepairInfrastructure
{
    /// <summary>
    /// View Model containing complete logic of tool
    /// </summary>
    public class TcSMITViewModel : TcBaseViewModel
    {
        #region Private Fields

        /// <summary>
        /// Gets list of all Components
        /// </summary>
        private readonly List<Part> mComponents;

        /// <summary>
        /// Component vs Status
        /// </summary>
        private readonly Dictionary<Part, TeSMITComponentStatus> mCompVsStatus = new Dictionary<Part, TeSMITComponentStatus>();

        /// <summary>
        /// Position within ExplodableParts, not within mComponents; both lists shift when parts are
        /// deleted or emptied.
        /// </summary>
        private int mIndex;

        private bool mLogSummary;
        #endregion

        #region Public Properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mainPart">Main part for which tool is initialized</param>
        public TcSMITViewModel(Part mainPart)
        {
            // Sub Components a first gets exploded.
            var subComponents = new TcExplodableAllObjProvider().GetParts(mainPart).Where(p => p.Bodies.Count > 0).ToList();
            // Only parts that have at least one body become wizard components; the list is fixed
            // at construction.
            mComponents = new List<Part>();

            if (subComponents.Any())
            {
                mComponents.AddRange(subComponents);
            }

            foreach (var component in mComponents)
            {
                // Every component starts as Skipped, the lowest status, so UpdateStatus can only
                // raise it.
                mCompVsStatus.Add(component, TeSMITComponentStatus.Skipped);
            }
        }

        /// <summary>
        /// Gets or sets Property for current element
        /// </summary>
        public Part Current
        {
            get
            {
                // Throws when ExplodableParts is empty; callers check
                // HasApplicableComponents first.
                ClampIndex();
                return ExplodableParts.ElementAt(mIndex);
            }
        }

        /// <summary>
        /// Pulls the index back onto the last explodable part when parts have dropped out.
        /// </summary>
        private void ClampIndex()
        {
            var count = ExplodableParts.Count();
            if (count > 0 && mIndex >= count)
            {
                mIndex = count - 1;
            }
        }

        /// <summary>
        /// Gets To indicate whether next element is possible or not.
        /// </summary>
        public bool IsNextPossible
        {
            // With no explodable parts Count()-1 is -1, so this reads true at index 0.
            get
            {
                ClampIndex();
                return !mIndex.Equals(ExplodableParts.Count() - 1);
            }
        }

        /// <summary>
        /// To indicate whether previous element is possible or not
        /// </summary>
        public bool IsPreviousPossible
        {
            get { return !mIndex.Equals(0); }
        }

        /// <summary>
        /// Gets List of all parts which can be exploded.. after exlclusion of deleted and empty parts.
        /// </summary>
        public IEnumerable<Part> ExplodableParts
        {
            get
            {
                // Evaluated on every access, so a part deleted or emptied in the model drops out
                // at once and indices move.
                return mComponents.Where(c => !c.IsDeleted && !c.IsEmpty);
            }
        }

        /// <summary>
        /// Gets all the status max achieved by each component.
        /// </summary>
        public IEnumerable<TeSMITComponentStatus> ComponentStatuses
        {
            get { return mCompVsStatus.Values; }
        }

        /// <summary>
        /// Gets or sets flag to indicate whether to show counter or not..
        /// </summary>
        public bool LogSummary
        {
            get
            {
                return mLogSummary;
            }

            // Not being used, rather used just for sending(with setting true) information to Command.
            set
            {
                mLogSummary = value;
                NotifyPropertyChanged("LogSummary");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <param name="part">searched part.</param>
        /// <returns>index of part in ExplodableParts</returns>
        public int GetIndex(Part part)
        {
            // Returns -1 when the part is not among the explodable parts.
            return ExplodableParts.IndexOf(p => p.Equals(part));
        }

        /// <summary>
        /// Move method to go to next element.
        /// </summary>
        /// <param name="updateUi">Only move forward and do not update UI.</param>
        /// <returns>New current Component</returns>
        public Part MoveNext(bool updateUi)
        {
            // At the last part the index stays put and null is returned, telling the caller no
            // move happened.
            ClampIndex();
            if (mIndex.Equals(ExplodableParts.Count() - 1))
            {
                return null;
            }

            mIndex++;

            // Current part which is being skipped gets updated for status skipped or zero conversion done.
            UpdateStatus(TeSMITComponentStatus.Skipped);

            if (updateUi)
            {
                NotifyPropertyChanged("Current");
            }

            // Current gets changed any Command should update it's state.
            return ExplodableParts.ElementAt(mIndex);
        }

        /// <summary>
        /// Move method for previos, no logging is required.
        /// </summary>
        /// <returns>New Current</returns>
        public Part MovePrevious()
        {
            ClampIndex();
            if (mIndex.Equals(0))
            {
                return null;
            }

            // Going back leaves every status unchanged.
            mIndex--;
            NotifyPropertyChanged("Current");
            return ExplodableParts.ElementAt(mIndex);
        }

        /// <summary>
        /// Move method for position of first in Explodable parts
        /// </summary>
        /// <returns>New current Component</returns>
        public Part MoveToStart()
        {
            mIndex = 0;
            NotifyPropertyChanged("Current");
            return ExplodableParts.ElementAt(mIndex);
        }

        /// <summary>
        /// Updates the status of conversion i.e. how conversion operation was relatively to current component.
        /// </summary>
        /// <param name="newStatus">Current status</param>
        public void UpdateStatus(TeSMITComponentStatus newStatus)
        {
            // Status can only increase should never reduce..
            if (System.Convert.ToInt32(newStatus) > System.Convert.ToInt32(mCompVsStatus[Current]))
            {
                mCompVsStatus[Current] = newStatus;
            }
        }

        /// <summary>
        /// Checks whether any component exists.
        /// </summary>
        public bool HasApplicableComponents
        {
            get { return ExplodableParts.Any(); }
        }
        #endregion
    }
}
