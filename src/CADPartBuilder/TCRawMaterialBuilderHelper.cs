using System;
using System.Collections.Generic;
using System.Linq;
using Valdano.DradaRio.AppFW.BaseFramework.Units;
using Valdano.DradaRio.Common.CommonConstants;
using Valdano.DradaRio.Common.Infrastructure.Logging;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface;
using Valdano.DradaRio.Common.ServiceFacadeUtilityInterface.MaterialLibrary;
using Valdano.DradaRio.SpaceClaimInfra.GeometryFramework;
using Valdano.DradaRio.SpaceClaimInfra.SpaceClaimInfraInterface;
using Valdano.DradaRio.SystemFW.Helper;
using Valdano.DradaRio.SystemFW.Interface;
using Valdano.DradaRio.ValdanoTechnologyInfra.ResourceInfoProviders;
using Valdano.DradaRio.BoostDesign.Utilities;

namespace Valdano.DradaRio.BoostDesign.CADPartBuilder
{
  /// <summary>
  /// Helper class for the TcRawMaterialBuilderHelper
  /// </summary>
  public static class TcRawMaterialBuilderHelper
  {
    internal static IEnumerable<string> GetAvailableMaterialsFromDb()
    {
      return new TcMaterialProviderFactory().GetMaterialProvider().GetMaterialNames();
    }

    internal static string GetMaterialExternalName(string materialName)
    {
      return new TcMaterialProviderFactory().GetMaterialProvider().GetMaterialExternalName(materialName);
    }

    /// <summary>
    /// Issue: TfsID =6116142 obtain material thickness from the thickness and material ID
    /// </summary>
    /// <param name="materialName"></param> - Name of material
    /// <param name="materialId"></param> - Id of material in database
    /// <returns></returns>
    internal static double GetThickness(string materialName, long materialId)
    {
      // Stays 0 when the service throws or no raw material matches the id, so callers see 0 for a
      // missing thickness.
      double thickness = 0;

      try
      {

        // The thickness is converted to meters; only the raw material whose Id equals materialId
        // is used.
        thickness =
          TcUnityHelper.ResolveInterface<TiMaterialUtilityFacade>("DataProviders", TeConfiguration.Process)
            .GetRawMaterials(materialName).FirstOrDefault(rawMat => rawMat.Id == materialId)?.Thickness.ToMeter() ?? 0;
      }
      catch (TcServiceFacadeUtilityException e)
      {
        // The failure is logged and reported as a status message instead of being rethrown.
        TcMessageUtility.LogMessageInEnglish(23310009 /* GetThickness failed */, TeLoggingLevel.ERROR, e);
        TcMessageUtility.ReportStatus(23311143 /* GetThickness failed */, TeMessageType.PROBLEM, materialName,
          e.Message);
      }

      return thickness;
    }

    /// <summary>
    /// Returns a closest thickness in thickness list to parts thickness.
    /// If no thickness lies within the tolerance, 0 is returned.
    /// </summary>
    /// <param name="dbthkVals"></param>Thickness values from database 
    /// <param name="currentThk"></param>Thickness to be compared with
    /// <param name="tolerance"></param>Allowed deviation from the thickness to be compared with
    /// <returns>Default thickness value will be 0 </returns>
    public static double GetClosestThickness(IEnumerable<TcLength> dbthkVals, double currentThk, double tolerance)
    {
      // Stays 0 when no database value lies inside the tolerance band, including when the input is
      // empty.
      double returnthickness = 0;
      // to avoid a negative lower limit 
      var lowerLimit = currentThk - tolerance;
      // Clamping at zero keeps the band from reaching negative thicknesses when the tolerance is
      // larger than the part thickness.
      if (lowerLimit < 0)
      {
        lowerLimit = 0;
      }
      var higherLimit = currentThk + tolerance;
      // Both ends of the band are inclusive, and values are compared through CompareLengths rather
      // than raw double equality.
      var closeThicknesses = (from dbthkVal in dbthkVals
                              where ((TcAccuracy.CompareLengths(dbthkVal.Value, lowerLimit) != -1) && 
                              !(TcAccuracy.CompareLengths(higherLimit, dbthkVal.Value) == -1))
                              select dbthkVal).ToList();
      // Sorting orders the in-range values ascending, so the first entry of each list is its
      // smallest and the last its largest.
      closeThicknesses.Sort();
      var aboveThckValues = new List<double>();
      var belowThckValues = new List<double>();
      foreach (var dbthkVal in closeThicknesses)
      {
        // Values strictly greater than the part thickness go into belowThckValues and values equal
        // or smaller go into aboveThckValues, so each list's name is the reverse of what it holds.
        if (TcAccuracy.CompareLengths(currentThk, dbthkVal.Value) == -1)
        {
          belowThckValues.Add(dbthkVal.Value);
        }
        else
        {
          aboveThckValues.Add(dbthkVal.Value);
        }
      }

      // Instead of taking the first available sheet thickness find the closest one available in database
      // this will make sure that the file will comefrom customer with thickness that is not available in the DB pops up with proper error
      // Ref: Issue that came due usage of 6.35 from customer file while database has 6.5 because of parts thickness in customer file were different than thickness available in db
      if (belowThckValues.Any() && aboveThckValues.Any())
      {
        // Smallest thickness greater than the part minus the part, e.g. 6.5 - 6.35 = 0.15.
        double minlowerValToParts = belowThckValues.FirstOrDefault() - currentThk;
        // Part minus the largest thickness not above it, e.g. 6.35 - 6.0 = 0.35; with 0.15 against
        // it the larger stocked value 6.5 wins.
        double minhigherValToParts = currentThk - aboveThckValues.LastOrDefault();
        // If difference are equal then return the next thickness greater than the parts thickness
        if (TcAccuracy.CompareLengths(minlowerValToParts, minhigherValToParts) == 0)
        {
          // A tie goes to the greater thickness, e.g. part 5.0 with 4.5 and 5.5 in stock returns
          // 5.5.
          returnthickness = belowThckValues.FirstOrDefault();
        }
        else if (
          TcAccuracy.CompareLengths(minlowerValToParts, minhigherValToParts) == 1)
        {
          returnthickness = aboveThckValues.LastOrDefault();
        }
        else
        {
          returnthickness = belowThckValues.FirstOrDefault();
        }
      }
      else
      {
        if (belowThckValues.Any())
        {
          returnthickness = belowThckValues.FirstOrDefault();
        }
        // When only one list has values, exactly one branch runs, so the order of the two checks
        // does not change the result.
        if (aboveThckValues.Any())
        {
          returnthickness = aboveThckValues.LastOrDefault();
        }
      }
      return returnthickness;
    }
  }
}
