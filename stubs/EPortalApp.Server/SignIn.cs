// Stands in for Auth0, the sign-in service: just what the app's OIDC client asks for. It asks for
// an email and signs that email in; there are no passwords and no real security.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Text.Json;

namespace EPortalApp.Server
{
    public static class SignIn
    {
        private static readonly ConcurrentDictionary<string, (string Email, string Nonce, string ClientId)> Codes = new();
        private static readonly ConcurrentDictionary<string, string> AccessTokens = new();

        public static void MapSignIn(this WebApplication app)
        {
            app.MapGet("/.well-known/openid-configuration", (HttpRequest req) =>
            {
                var authority = Authority(req);
                return Results.Json(new Dictionary<string, object>
                {
                    ["issuer"] = authority,
                    ["authorization_endpoint"] = authority + "/authorize",
                    ["token_endpoint"] = authority + "/oauth/token",
                    ["userinfo_endpoint"] = authority + "/userinfo",
                    ["end_session_endpoint"] = authority + "/v2/logout",
                    ["response_types_supported"] = new[] { "code" },
                    ["subject_types_supported"] = new[] { "public" },
                    ["id_token_signing_alg_values_supported"] = new[] { "none" },
                });
            });

            // A form asking for the email; with prompt=none there is no session to reuse.
            app.MapGet("/authorize", (HttpRequest req) =>
            {
                var q = req.Query;
                if (q["prompt"] == "none")
                {
                    return Results.Redirect(AddQuery(q["redirect_uri"], $"error=login_required&state={Uri.EscapeDataString(q["state"])}"));
                }
                var hidden = string.Concat(new[] { "redirect_uri", "state", "nonce", "client_id" }.Select(k =>
                    $"<input type=\"hidden\" name=\"{k}\" value=\"{WebUtility.HtmlEncode(q[k])}\">"));
                return Results.Content($"<!DOCTYPE html><html><body><h3>Sign in to the employee portal</h3><form method=\"post\" action=\"authorize\">{hidden}" +
                    "<label>Email <input type=\"email\" name=\"email\" required autofocus></label> <button type=\"submit\">Continue</button></form></body></html>", "text/html");
            });

            app.MapPost("/authorize", (HttpRequest req) =>
            {
                var f = req.Form;
                var code = Guid.NewGuid().ToString("N");
                Codes[code] = (f["email"], f["nonce"], f["client_id"]);
                return Results.Redirect(AddQuery(f["redirect_uri"], $"code={code}&state={Uri.EscapeDataString(f["state"])}"));
            });

            app.MapPost("/oauth/token", (HttpRequest req) =>
            {
                // The code is looked up and removed, so it works only once. Unlike Auth0, the stub
                // checks no code_verifier, redirect_uri or client credentials when it exchanges
                // the code.
                if (!Codes.TryRemove(req.Form["code"].ToString(), out var signIn))
                {
                    return Results.BadRequest(new { error = "invalid_grant" });
                }
                var accessToken = Guid.NewGuid().ToString("N");
                AccessTokens[accessToken] = signIn.Email;
                var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                var claims = new Dictionary<string, object>
                {
                    ["iss"] = Authority(req), ["aud"] = signIn.ClientId, ["sub"] = signIn.Email, ["name"] = signIn.Email,
                    ["email"] = signIn.Email, ["nonce"] = signIn.Nonce, ["iat"] = now, ["exp"] = now + 3600,
                };
                // The ID token is unsigned: its header says alg none and its signature part is
                // empty. Auth0, by contrast, signs its ID tokens, with RS256 by default.
                var idToken = Base64Url(new { alg = "none", typ = "JWT" }) + "." + Base64Url(claims) + ".";
                return Results.Json(new { id_token = idToken, access_token = accessToken, token_type = "Bearer", expires_in = 3600, scope = "openid profile" });
            });

            app.MapGet("/userinfo", (HttpRequest req) =>
                AccessTokens.TryGetValue(req.Headers.Authorization.ToString().Replace("Bearer ", ""), out var email)
                    ? Results.Json(new { sub = email, name = email, email }) : Results.Unauthorized());

            app.MapGet("/v2/logout", () => Results.Redirect("/"));
        }

        private static string Authority(HttpRequest req) => $"{req.Scheme}://{req.Host}";

        private static string AddQuery(string uri, string query) => uri + (uri.Contains('?') ? "&" : "?") + query;

        private static string Base64Url(object value) =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(value))).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
