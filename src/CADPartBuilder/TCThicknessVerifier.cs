using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.BoostDesign.Utilities;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
  /// <summary>
  /// Verifies the material thickness.
  /// </summary>
  public class TcThicknessVerifier
  {
    /// <summary>
    /// Gets or sets the thickness values filtered from the database
    /// based on the unit system of the parts
    /// </summary>
    public IEnumerable<TcLength> ThicknessList { get; private set; }

    /// <summary>
    /// Constructor
    /// <param name="materialName">material name to be filtered</param>
    /// <param name="filteringUnitSystem">unit system for filtering</param>
    /// </summary>
    public TcThicknessVerifier(string materialName, TeThicknessFilteringUnitSystem filteringUnitSystem)
    {
      // MM and INCH narrow the database values to one unit system; any other value takes every
      // thickness stocked for the material.
      if (filteringUnitSystem == TeThicknessFilteringUnitSystem.MM)
      {
        ThicknessList = TcThicknessUtility.GetFilteredThicknessForMaterialFromDb(materialName,
          TeUnitSystem.METRIC);
      }
      else if ((filteringUnitSystem == TeThicknessFilteringUnitSystem.INCH))
      {
        ThicknessList = TcThicknessUtility.GetFilteredThicknessForMaterialFromDb(materialName,
          TeUnitSystem.IMPERIAL);
      }
      else
      {
        ThicknessList = TcThicknessUtility.GetThicknessForMaterialFromDb(materialName);
      }
    }

    /// <summary>
    /// Constructor to pass the thickness values
    /// <param name="thicknessList">thickness values for filtering</param>
    /// </summary>
    public TcThicknessVerifier(IEnumerable<TcLength> thicknessList)
    {
      // The list is stored as given, so a lazily evaluated sequence is enumerated again on every
      // Verify call.
      ThicknessList = thicknessList;
    }

    /// <summary>
    /// Verifies whether the material thickness is valid checks against all the possible thicknesses for the chosen material.
    /// </summary>
    /// <param name="partThickness">The base material thickness of the working part.</param>
    /// <returns>true if thickness is valid else false.</returns>
    public bool Verify(TcLength partThickness)
    {
      // The check needs an exact match through TcLength equality; no tolerance is applied here.
      return ThicknessList.Any(dbMaterialThickness => partThickness == dbMaterialThickness);
    }
  }
}
