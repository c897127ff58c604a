namespace Valdano.DradaRio.BoostDesign.CADValidator
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Define TcCADValidatorException class
    /// </summary>
    [System.Serializable()]
    public class TcCADValidatorException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADValidatorException"/> class.
        /// </summary>
        public TcCADValidatorException()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADValidatorException"/> class.
        /// </summary>
        /// <param name="message">Thr message.</param>
        public TcCADValidatorException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADValidatorException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The innerException.</param>
        public TcCADValidatorException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcCADValidatorException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected TcCADValidatorException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
