/*
 * Checks that a material name is among the materials loaded from the database and that the
 * database holds at least one thickness for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.BoostDesign.Utilities;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
	public class TcMaterialVerifier
	{
		/// <summary>
		/// Loaded once in the constructor, so later database changes are not seen by this instance.
		/// </summary>
		private IEnumerable<string> MaterialsList { get; set; }

		public TcMaterialVerifier()
		{
			this.MaterialsList = TcRawMaterialBuilderHelper.GetAvailableMaterialsFromDb();
		}

		public static bool VerifyMaterial(string materialName, IEnumerable<TcLength> thicknessList, IEnumerable<string> materialList)
		{
			// An empty thickness list fails verification even when the name is known.
			return materialList.Contains(materialName) && thicknessList.Any();
		}

		public string GetExternalMaterialName(string matName)
		{
			return TcRawMaterialBuilderHelper.GetMaterialExternalName(matName);

		}

		public bool VerifyMaterialInDb(string materialName)
		{
			// Unlike the material list, the thicknesses are queried again on every call.
			IEnumerable<TcLength> thicknessList = TcThicknessUtility.GetThicknessForMaterialFromDb(materialName);
			return VerifyMaterial(materialName, thicknessList, this.MaterialsList);			
		}

	}
}
