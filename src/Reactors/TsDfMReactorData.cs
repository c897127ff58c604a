/*
 * Groups a DfM reactor model, its PDM accessor and its reactor info into one value.
 */
using Valdano.DradaRio.CoreComponents.ReactorFramework.Reactors;
using Valdano.DradaRio.ReactorFramework;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
	public struct TsDfMReactorData
	{
		/// <summary>
		/// Chaining to this() zero-fills the struct, so its auto-property setters may be called in
		/// this constructor.
		/// </summary>
		public TsDfMReactorData(TcDFMReactor reactorModel, TcPDMAccessor pdmAccessor, TiReactorInfo reactorInfo) : this()
		{
			ReactorModel = reactorModel;
			PdmAccessor = pdmAccessor;
			ReactorInfo = reactorInfo;
		}

		public TcDFMReactor ReactorModel { get; set; }

		public TcPDMAccessor PdmAccessor { get; set; }

		public TiReactorInfo ReactorInfo { get; set; }
	}
}
