/*
 * Renders a fixed, parameterless loading indicator: a 200-pixel SVG inside a loading-progress div,
 * in which two white-stroked circles grow from radius 0 to 40 while fading from opaque to clear,
 * each cycle lasting one second and repeating indefinitely.
 */
using Microsoft.AspNetCore.Components;

namespace EPortalApp.Client.Shared
{
    public class Loader : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The second circle's begin of -0.5s starts it half a cycle ahead, so one ring is
            // always expanding while the other restarts, giving a continuous ripple.
            __builder.AddMarkupContent(0, "<div class=\"loading-progress\"><svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" style=\"margin: auto; background:none; display: block; shape-rendering: auto;\" width=\"200px\" height=\"200px\" viewBox=\"0 0 100 100\" preserveAspectRatio=\"xMidYMid\"><circle cx=\"50\" cy=\"50\" r=\"0\" fill=\"none\" stroke=\"#fff\" stroke-width=\"2\"><animate attributeName=\"r\" repeatCount=\"indefinite\" dur=\"1s\" values=\"0;40\" keyTimes=\"0;1\" keySplines=\"0 0.2 0.8 1\" calcMode=\"spline\" begin=\"0s\"></animate>\r\n            <animate attributeName=\"opacity\" repeatCount=\"indefinite\" dur=\"1s\" values=\"1;0\" keyTimes=\"0;1\" keySplines=\"0.2 0 0.8 1\" calcMode=\"spline\" begin=\"0s\"></animate></circle>\r\n        <circle cx=\"50\" cy=\"50\" r=\"0\" fill=\"none\" stroke=\"#fff\" stroke-width=\"2\"><animate attributeName=\"r\" repeatCount=\"indefinite\" dur=\"1s\" values=\"0;40\" keyTimes=\"0;1\" keySplines=\"0 0.2 0.8 1\" calcMode=\"spline\" begin=\"-0.5s\"></animate>\r\n            <animate attributeName=\"opacity\" repeatCount=\"indefinite\" dur=\"1s\" values=\"1;0\" keyTimes=\"0;1\" keySplines=\"0.2 0 0.8 1\" calcMode=\"spline\" begin=\"-0.5s\"></animate></circle></svg></div>");
        }
    }
}
