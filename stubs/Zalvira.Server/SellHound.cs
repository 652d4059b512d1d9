// Stand-in for the company's servers: the SellHound aggregator's guided-post calls (base URL .../external).
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Zalvira.TP.SellHound;
using Zalvira.WCF.Metadata.Biz;
using MetaAttribute = Zalvira.WCF.Metadata.Biz.Attribute;

namespace Zalvira.Server
{
    /// <summary>
    /// Serves the posts created through auctions/sellhound/create_post to the bearer tokens that
    /// auctions/sellhound/get_token issued. Suggestions come from the eBay category tree and its attributes in the
    /// seed, ranked by the words of the post's product title, colour and gender.
    /// </summary>
    public static class SellHound
    {
        public static void Map(WebApplication app, Store store)
        {
            void Route(string verb, string route, Func<SellHoundPost, HttpRequest, object> handler) =>
                app.MapMethods("/external/posts/guided" + route, new[] { verb }, context => Handle(context, store, handler));

            Route("GET", "", (post, _) => new SellHoundGuidedListPostsResponse
            {
                data = new List<SellHoundGuidedPostDatum> { new SellHoundGuidedPostDatum { category = new EbayCategory { id = Category(store, post).CategoryID }, attributes = Guided(store, post) } },
                links = new SellHoundLinks()
            });
            Route("GET", "/{id}/suggested_categories", (post, _) => new { categories = Suggestions(store, post).Select(c => new { id = (long)c.CategoryID, name = c.Name }).ToList() });
            Route("PATCH", "/{id}/category", (post, request) =>
            {
                var chosen = long.TryParse(request.Form["category_id"], out long id) ? Leaves(store).FirstOrDefault(c => c.CategoryID == id) : null;
                if (chosen == null) return Results.UnprocessableEntity(new { message = "Unknown eBay category." });
                post.CategoryID = chosen.CategoryID;
                post.Specifics.Clear();
                return new { };
            });
            Route("GET", "/{id}/item_specifics/list", (post, _) => Attributes(store, post).Select(a => new ItemSpecificField
            {
                id = a.AttributeID, name = a.Name, options = a.Values.Select(v => new ItemSpecificsOption { id = v.AttributeValueID.ToString(), value = v.Value }).ToArray()
            }).ToList());
            Route("POST", "/{id}/item_specifics", (post, request) =>
            {
                var attributes = Attributes(store, post);
                var sent = request.Form.Select(f => (m: Regex.Match(f.Key, @"^item_specifics\[(\d+)\]$"), value: f.Value.ToString())).ToList();
                if (sent.Any(f => !f.m.Success || attributes.All(a => a.AttributeID != int.Parse(f.m.Groups[1].Value))))
                    return Results.UnprocessableEntity(new { message = "Unknown item specific." });
                foreach (var f in sent) post.Specifics[int.Parse(f.m.Groups[1].Value)] = f.value;
                return new { };
            });
            Route("GET", "/{id}/title_and_description", (post, _) =>
            {
                var category = Category(store, post);
                var specifics = Attributes(store, post).Where(a => post.Specifics.ContainsKey(a.AttributeID)).Select(a => (a.Name, Value: post.Specifics[a.AttributeID])).ToList();
                string title = string.Join(" ", specifics.Where(s => s.Name != "Department").Select(s => s.Value).Append(category.Name));
                string condition = post.Datum.conditions?.type == "2" ? "Pre-owned" : "New";
                return new TitleResponse
                {
                    ebay = new TitleResponseListing
                    {
                        title = title.Length > 80 ? title.Substring(0, 80) : title,
                        content = $"<p>{category.Name}</p><ul>{string.Concat(specifics.Select(s => $"<li>{s.Name}: {s.Value}</li>"))}</ul><p>Condition: {condition}. {post.Datum.conditions?.descriptions}</p>"
                    }
                };
            });
        }

        private static async Task Handle(HttpContext context, Store store, Func<SellHoundPost, HttpRequest, object> handler)
        {
            var auth = context.Request.Headers.Authorization.ToString();
            if (!auth.StartsWith("Bearer ") || !store.IsSellHoundToken(auth.Substring(7).Trim())) { context.Response.StatusCode = 401; return; }
            if (context.Request.HasFormContentType) await context.Request.ReadFormAsync();
            string id = (string)context.Request.RouteValues["id"] ?? context.Request.Query["ids[0]"];
            object result;
            lock (store.Sync)
            {
                var post = store.Post(id);
                result = post == null ? Results.NotFound() : handler(post, context.Request);
                if (result is not IResult) result = JsonConvert.SerializeObject(result);
            }
            if (result is IResult r) { await r.ExecuteAsync(context); return; }
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync((string)result);
        }

        private static IEnumerable<Category> Leaves(Store store) =>
            store.Categories(CategoryType.Ebay).SelectMany(c => c.FlattenTree()).Where(c => c.Children.Count == 0);

        private static HashSet<string> Words(string text) =>
            new HashSet<string>(Regex.Split(text?.ToLowerInvariant() ?? "", @"[^a-z0-9]+").Where(w => w.Length > 2).Select(w => w.TrimEnd('s')));

        /// <summary>The three eBay leaf categories sharing most words with the post's product, colour and gender.</summary>
        private static List<Category> Suggestions(Store store, SellHoundPost post)
        {
            var words = Words($"{store.Product(post.ProductID)?.Title} {post.Datum.color} {post.Datum.gender}");
            return Leaves(store).OrderByDescending(c => Words(c.Name).Count(words.Contains)).ThenBy(c => c.CategoryID).Take(3).ToList();
        }

        private static Category Category(Store store, SellHoundPost post) =>
            Leaves(store).FirstOrDefault(c => c.CategoryID == post.CategoryID) ?? Suggestions(store, post).First();

        private static List<MetaAttribute> Attributes(Store store, SellHoundPost post) => store.Attributes(CategoryType.Ebay, Category(store, post).CategoryID);

        /// <summary>Each attribute with its three likeliest values: those named in the post first, then the attribute's order.</summary>
        private static List<GuidedAttributeSelection> Guided(Store store, SellHoundPost post)
        {
            var words = Words($"{store.Product(post.ProductID)?.Title} {post.Datum.color} {post.Datum.gender}");
            return Attributes(store, post).Select(a =>
            {
                var top = a.Values.OrderByDescending(v => Words(v.Value).Count(words.Contains)).Take(3).Select(v => new GuidedAttributeChoice { value = v.Value }).ToList();
                return new GuidedAttributeSelection
                {
                    name = a.Name, is_required = a.ValidationRules.Any(r => r.MinValues > 0), top_3_choices = top,
                    algorithm_prefilled_option = a.Name == "Department" ? post.Datum.gender : top.FirstOrDefault()?.value
                };
            }).ToList();
        }
    }
}
