/*
 * Carries the settings for a dissolve-assembly task. These are the folder the assembly is exploded
 * into and an optional explosion mode, and both are set only through the constructors.
 */
using System;
using Valdano.DradaRio.TaskFramework;

namespace Valdano.DradaRio.BoostDesign.Commands
{
    public class TcDissolveAssemblyTaskParam : TcTaskParam
    {
        public override Guid TypeGuid => new Guid("E733E797-64F0-49E8-93E2-A9C180B6C72C");
        public string ExplodePath { get; private set; }

        /// <summary>
        /// Leaves ExplosionMode null.
        /// </summary>
        public TcDissolveAssemblyTaskParam(string explodePath)
        {
            ExplodePath = explodePath;
        }

        public TcDissolveAssemblyTaskParam(string explodePath, string explodeMode)
        {
            ExplodePath = explodePath;
            ExplosionMode = explodeMode;
        }

        public string ExplosionMode { get; private set; }
    }
}
