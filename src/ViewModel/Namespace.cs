// Imported by Tools/TcPunch3DFormTool.cs, which use no type of it; declared so that the using directives resolve.
namespace Valdano.DradaRio.BoostDesign.ViewModel
{
}
