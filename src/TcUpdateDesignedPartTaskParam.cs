namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Update designed part task parameters
    /// </summary>
    public class TcUpdateDesignedPartTaskParam
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcUpdateDesignedPartTaskParam"/> class.
        /// </summary>
        /// <param name="propertyName">Name of the Geometry property</param>
        /// <param name="propertyValue">The Geometry property value to set</param>
        public TcUpdateDesignedPartTaskParam(string propertyName, object propertyValue)
        {
            // No value is checked here; null names and values are stored as they are.
            this.PropertyName = propertyName;
            this.PropertyValue = propertyValue;
        }

        /// <summary>Name of the Geometry property</summary>
        public string PropertyName { get; set; }

        /// <summary>Gets the Geometry property value to set</summary>
        public object PropertyValue { get; set; }
    }
}
