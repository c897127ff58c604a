using System.Globalization;
using System.Windows.Data;
using Valdano.DradaRio.MVVM;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.PunchLibrary;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.CutLibrary;

namespace Valdano.DradaRio.BoostDesign
{
    /// <summary>
    /// Represents a Form Template View Model.
    /// </summary>
    public class TcFormTemplateViewModel : TcBaseObservableEntity
    {
        /// <summary>
        /// Gets or sets name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets type.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets or sets forming direction.
        /// </summary>
        public TeFormingDirection Direction { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="punch3DForm"> form punch instance </param>
        /// <param name="typeConverter">The type converter to be used.</param>
        public TcFormTemplateViewModel(TiPunch3DForm punch3DForm, IValueConverter typeConverter)
        {
            Name = punch3DForm.DisplayName;
            // The converter gets the whole punch form and must not return null, because ToString
            // is called on its result.
            Type = typeConverter.Convert(punch3DForm, typeof(string), null, CultureInfo.CurrentUICulture).ToString();
            Direction = punch3DForm.FormingDirection;
        }
    }
}
