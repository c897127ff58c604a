namespace Valdano.DradaRio.BoostDesign.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class CADReactorsRes {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal CADReactorsRes() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Valdano.DradaRio.BoostDesign.Resources.CADReactorsRes", typeof(CADReactorsRes).Assembly);
                }
                return resourceMan;
            }
        }
        
        public static global::System.Globalization.CultureInfo Culture { get; set; }
        
        /// <summary>
        ///   Looks up a localized string similar to CAD validation in progress.
        /// </summary>
        public static string CAD_VALIDATION_IN_PROGRESS {
            get {
                return ResourceManager.GetString("CAD_VALIDATION_IN_PROGRESS", Culture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported file content.
        /// </summary>
        public static string UNSUPPORTED_FILE_CONTENT {
            get {
                return ResourceManager.GetString("UNSUPPORTED_FILE_CONTENT", Culture);
            }
        }
    }
}
