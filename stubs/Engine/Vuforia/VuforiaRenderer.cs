// Stand-in for Vuforia's VuforiaRenderer: the graphics API the phone renders with (OpenGL ES 3).
namespace Vuforia
{
    public class VuforiaRenderer
    {
        public enum RendererAPI { GL_20, GL_30, METAL, D3D11 }
        public static VuforiaRenderer Instance { get; } = new VuforiaRenderer();
        public RendererAPI GetRendererAPI() { return RendererAPI.GL_30; }
    }
}
