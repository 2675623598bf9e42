/*
 * Layout that renders the routed page, supplied through Body, inside one plain div and adds no
 * navigation, header or other markup around it.
 */
using System.Net.Http;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
namespace EPortalApp.Client.Shared
{
    public class EmptyLayout : LayoutComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddContent(1, Body);
            __builder.CloseElement();
        }
    }
}
