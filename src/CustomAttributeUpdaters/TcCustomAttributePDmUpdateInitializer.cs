/*
 * Maps custom attribute IDs to the updater that handles each one. InitializePDMUpdaters fills the
 * map, and TryGetUpdater looks up an ID. The lookup returns false with a null updater when the ID
 * is unknown or the map has not been filled yet. The startup component hooks do nothing.
 */
using System.Collections.Generic;
using Valdano.DradaRio.CoreComponents.Interface.QualityAttribute;
using Valdano.DradaRio.Common.InfrastructureInterface;

namespace Valdano.DradaRio.BoostDesign.CustomAttributeUpdaters
{
    public class TcCustomAttributePDmUpdateInitializer : TiCustomAttributePDMUpdaterInitializer, TiAppRegistry
    {
        private readonly Dictionary<string, TiCustomAttributePDMUpdater> mAttributeIDUpdaterMap =
            new Dictionary<string, TiCustomAttributePDMUpdater>();

        public void InitializePDMUpdaters()
        {
            // Add throws on a duplicate key, so a second call on the same instance raises an
            // exception. Each of the last three IDs gets its own geometry-definition updater
            // instance.
            mAttributeIDUpdaterMap.Add("VALDANO.DradaRio.2DFormDefinition", new Tc2DFormDefinitionPDMUpdater());
            mAttributeIDUpdaterMap.Add("VALDANO.DradaRio.RollDirection", new TcGeometryDefinitionAttributePDMUpdater());
            mAttributeIDUpdaterMap.Add("VALDANO.DradaRio.TracingMarker", new TcGeometryDefinitionAttributePDMUpdater());
            mAttributeIDUpdaterMap.Add("VALDANO.DradaRio.AnchorFace", new TcGeometryDefinitionAttributePDMUpdater());
        }

        public void CleanupStartupComponent()
        {
        }

        public void InitializeStartupComponent()
        {
        }

        public bool TryGetUpdater(string attributeID, out TiCustomAttributePDMUpdater updater)
        {
            return mAttributeIDUpdaterMap.TryGetValue(attributeID, out updater);
        }
    }
}
