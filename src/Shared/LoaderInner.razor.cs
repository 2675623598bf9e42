/*
 * Renders the same pulsing two-circle SVG loading indicator as the full-page loader, but its
 * wrapper div carries an extra inner-loader class so stylesheets can target it separately.
 */
using Microsoft.AspNetCore.Components;

namespace EPortalApp.Client.Shared
{
    public class LoaderInner : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // Both circles animate radius from 0 to 40 and opacity from 1 to 0 over one second;
            // the -0.5s begin on the second offsets it by half a cycle, so the two rings
            // alternate.
            __builder.AddMarkupContent(0, "<div class=\"loading-progress inner-loader\"><svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" style=\"margin: auto; background:none; display: block; shape-rendering: auto;\" width=\"200px\" height=\"200px\" viewBox=\"0 0 100 100\" preserveAspectRatio=\"xMidYMid\"><circle cx=\"50\" cy=\"50\" r=\"0\" fill=\"none\" stroke=\"#fff\" stroke-width=\"2\"><animate attributeName=\"r\" repeatCount=\"indefinite\" dur=\"1s\" values=\"0;40\" keyTimes=\"0;1\" keySplines=\"0 0.2 0.8 1\" calcMode=\"spline\" begin=\"0s\"></animate>\r\n            <animate attributeName=\"opacity\" repeatCount=\"indefinite\" dur=\"1s\" values=\"1;0\" keyTimes=\"0;1\" keySplines=\"0.2 0 0.8 1\" calcMode=\"spline\" begin=\"0s\"></animate></circle>\r\n        <circle cx=\"50\" cy=\"50\" r=\"0\" fill=\"none\" stroke=\"#fff\" stroke-width=\"2\"><animate attributeName=\"r\" repeatCount=\"indefinite\" dur=\"1s\" values=\"0;40\" keyTimes=\"0;1\" keySplines=\"0 0.2 0.8 1\" calcMode=\"spline\" begin=\"-0.5s\"></animate>\r\n            <animate attributeName=\"opacity\" repeatCount=\"indefinite\" dur=\"1s\" values=\"1;0\" keyTimes=\"0;1\" keySplines=\"0.2 0 0.8 1\" calcMode=\"spline\" begin=\"-0.5s\"></animate></circle></svg></div>");
        }
    }
}
