namespace Valdano.DradaRio.BoostDesign.DfmHighlightStrategy
{
    using System.Collections.Generic;
    using System.Linq;
    using SpaceClaimInfra.DFMInfrastructure;
    using SpaceClaimInfra.GeometryFramework;

    /// <summary>
    /// Highlight resource contains all info needed by DfM highlight strategies
    /// </summary>
    public struct TsDfmHighlightInfo
    {
        public TsDfmHighlightInfo(IEnumerable<object> affectedFeatures)
            : this()
        {
           
            // Each typed list is a lazy filter over the same source, so it is evaluated again on
            // each enumeration and reflects later changes to that source.
            SheetMetalBends = affectedFeatures.OfType<TcSheetMetalBend>();
            SheetMetalForms = affectedFeatures.OfType<TcSheetMetalForm>();
            Faces = affectedFeatures.OfType<TcFace>();
            // Modeler parts are filtered out separately so strategies can treat whole parts apart
            // from bends, forms and faces.
            ModlerParts = affectedFeatures.OfType<TcModelerPart>();
            AffectedFeatures = affectedFeatures;
        }

        public TsDfmHighlightInfo(IEnumerable<TcFace> affectedFeatures)
            : this()
        {
            // This overload fills only Faces; bends, forms and modeler parts stay null, so users
            // of those lists must allow for null.
            Faces = affectedFeatures.OfType<TcFace>();
            AffectedFeatures = affectedFeatures;
        }

        public TsDfmHighlightInfo(IEnumerable<object> affectedFeatures, TcGraphic graphic, IEnumerable<TcGeometry> additionalScObjects)
            : this(affectedFeatures)
        {
            Graphic = graphic;
            SCGeometries = additionalScObjects;
        }

        #region Public Properties

        /// <summary>
        /// Provide affected features
        /// </summary>
        /// <value>Enumerable of Features</value>
        public IEnumerable<object> AffectedFeatures { get; private set; }

        /// <summary>
        /// Provide a list of SheetMetal Forms
        /// </summary>
        /// <value>Enumerable of <see cref="TcSheetMetalForm" /></value>
        public IEnumerable<TcSheetMetalForm> SheetMetalForms { get; private set; }

        public IEnumerable<TcFace> Faces { get; private set; }

        public IEnumerable<TcModelerPart> ModlerParts { get; private set; }

        /// <summary>
        /// Provide a list of SheetMetal Bends
        /// </summary>
        /// <value>Enumerable of <see cref="TcSheetMetalBend" /></value>
        public IEnumerable<TcSheetMetalBend> SheetMetalBends { get; private set; }

        /// <summary>
        /// Provide graphic for problem highlight
        /// </summary>
        /// <value><see cref="TcGraphic" /></value>
        public TcGraphic Graphic { get; private set; }

        /// <summary>
        /// Provide geometries
        /// </summary>
        /// <value>Enumerable of <see cref="TcGeometry" /></value>
        public IEnumerable<TcGeometry> SCGeometries { get; private set; }

        /// <summary>
        /// Provide readouts
        /// </summary>
        /// <value>Dictionary of <see cref="TsReadOutValueData" /></value>
        internal Dictionary<string, TsReadOutValueData> Readouts { get; set; }

        /// <summary>
        /// Provide ClosetSeparation, true distance between affed geometries
        /// </summary>
        /// <value><see cref="TcSeparation" /></value>
        internal TcSeparation ClosetSeparation { get; set; }

        /// <summary>
        /// Start position of readout when readout leader
        /// </summary>
        /// <value><see cref="TcPosition" /></value>
        internal TcPosition ReadOutStartPos { get; set; }

        /// <summary>
        /// End position of readout when readout leader
        /// </summary>
        /// <value><see cref="TcPosition" /></value>
        internal TcPosition ReadOutEndPos { get; set; }

        /// <summary>
        /// Should readout for leader position
        /// </summary>
        /// <value><see cref="bool" /></value>
        internal bool UseReadOutLeader { get; set; }

        #endregion
    }
}
