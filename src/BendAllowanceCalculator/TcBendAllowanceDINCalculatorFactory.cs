using System;
using Valdano.DradaRio.ValdanoTechnologyInfra.ProcessDataModel;

namespace Valdano.DradaRio.BoostDesign.BendAllowanceCalculator
{
  /// <summary>
  /// Factory class provides the needed bend allowance calculator based on the bend feature types
  /// </summary>
  public static class TcBendAllowanceDINCalculatorFactory
  {
    /// <summary>
    /// Gets the instance of the bend allowance calculator based on the bend feature type
    /// </summary>
    /// <param name="bendFeature">bend feature for which bend feature calculator structure is initialized</param>
    /// <returns></returns>
    internal static TiBendAllowanceDINCalculator GetInstance(TcCADBendFeature bendFeature)
    {
      // The bending type names are matched exactly and with case, and single, radius and Z bending
      // share one calculator.
      if (bendFeature.StrBendingType == "SINGLE_BENDING" || bendFeature.StrBendingType == "RADIUS_BENDING" || bendFeature.StrBendingType == nameof(TeBendingType.radius_bend) ||
          bendFeature.StrBendingType == "Z_BENDING")
      {
        return new TcBendAllowanceDINCalculatorForSingleBend(bendFeature);
      }

      if (bendFeature.StrBendingType == "BUMPING" || bendFeature.StrBendingType =="CONICAL")
      {
        return new TcBendAllowanceDINCalculatorForBumpingBend(bendFeature);
      }

      if (bendFeature.StrBendingType == "DOUBLE_WALL")
      {
        return new TcBendAllowanceDINCalculatorForDoubleWallBend(bendFeature);
      }

      if (bendFeature.StrBendingType == "FOLDING" || bendFeature.StrBendingType == "FLATTENING")
      {
        return new TcBendAllowanceDINCalculatorForFoldingBend(bendFeature);
      }

      // Any bending type not listed here, including null, throws rather than returning a default
      // calculator.
      throw new NotImplementedException("invalid bend feature");
    }
  }
}
