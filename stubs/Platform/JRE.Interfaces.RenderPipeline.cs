// Replacement for the maker's platform (JRE.Interfaces.RenderPipeline): a small working replacement holding only the members the add-in calls.
using System.Drawing;
using JRE.Interfaces.Scene;

namespace JRE.Interfaces.RenderPipeline
{
    public interface IRenderPipeline
    {
        void ProcessScene(IScene scene);

        Bitmap GetResult();
    }

    /// <summary>A plain stand-in for the renderer, which is not rebuilt here: the result is a blank image of the camera's size.</summary>
    public class TcDefaultRenderPipeline : IRenderPipeline
    {
        private Bitmap mResult;

        public Bitmap GetResult() => mResult;

        public void ProcessScene(IScene scene) => mResult = new Bitmap(scene.Camera.Width, scene.Camera.Height);
    }
}
