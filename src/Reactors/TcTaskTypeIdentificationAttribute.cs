/*
 * Attribute that tags an executor class with a string identifier; one class may carry several,
 * derived classes inherit them, and MeansImplicitUse marks tagged classes as used.
 */
using Valdano.DradaRio.Common.Infrastructure;
using System;

namespace Valdano.DradaRio.BoostDesign.Reactors
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    [MeansImplicitUse]
    internal sealed class TcTaskTypeIdentificationAttribute : Attribute
    {
        public TcTaskTypeIdentificationAttribute(string identifier)
        {
            this.Identifier = identifier;
        }

        public string Identifier
        {
            get;
            private set;
        }
    }
}
