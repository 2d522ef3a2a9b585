// Stands in for the Stack Overflow site: serves only the two pages that Logic reads,
// a user's profile and a question's page, built afresh for each request from a JSON file.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace StackOverflow
{
    public record User(int Id, int Reputation);
    public record Answer(int Id, int Owner, int Votes, bool Accepted);
    public record Question(int Id, string Title, int Owner, int Votes, Answer[] Answers);
    public record Data(User[] Users, Question[] Questions);

    public static class Site
    {
        public static void Main(string[] args) => Create(args).Run();

        /// <summary>
        /// the site on the address of --urls, with its data in the file of --data
        /// </summary>
        public static WebApplication Create(string[] args)
        {
            WebApplication app = WebApplication.CreateBuilder(args).Build();
            string dataFile = app.Configuration["data"] ?? "site.json";

            app.MapGet("/users/{id:int}", (int id) =>
            {
                Data data = Read(dataFile);
                User user = data.Users.FirstOrDefault(u => u.Id == id);
                if (user == null)
                    return Results.NotFound();

                StringBuilder html = new StringBuilder();
                html.AppendLine($"<div class=\"summarycount\">{user.Reputation.ToString("#,0", CultureInfo.InvariantCulture)}</div>");
                foreach (Question question in data.Questions)
                {
                    string link = $"<a href=\"/questions/{question.Id}/{Slug(question.Title)}";
                    if (question.Owner == id)
                        html.AppendLine($"<b>asked</b> {link}\">{question.Title}</a>");
                    foreach (Answer answer in question.Answers.Where(a => a.Owner == id))
                        html.AppendLine($"<span class=\"{(answer.Accepted ? "answered-accepted" : "accept-answer-link")}\"></span> {link}#{answer.Id}\">{question.Title}</a>");
                }
                return Results.Content(html.ToString(), "text/html");
            });

            // Any slug serves the question here, where Stack Overflow redirects a wrong slug to
            // the title's own.
            app.MapGet("/questions/{id:int}/{slug}", (int id) =>
            {
                Question question = Read(dataFile).Questions.FirstOrDefault(q => q.Id == id);
                if (question == null)
                    return Results.NotFound();

                StringBuilder html = new StringBuilder();
                html.AppendLine($"<input type=\"hidden\" value=\"{question.Id}\" /> <span class=\"vote-count-post\">{question.Votes}</span>");
                foreach (Answer answer in question.Answers)
                    html.AppendLine($"<input type=\"hidden\" value=\"{answer.Id}\" /> <span class=\"vote-count-post\">{answer.Votes}</span>");
                return Results.Content(html.ToString(), "text/html");
            });

            return app;
        }

        private static Data Read(string dataFile)
        {
            return JsonSerializer.Deserialize<Data>(File.ReadAllText(dataFile), JsonSerializerOptions.Web);
        }

        private static string Slug(string title)
        {
            return Regex.Replace(title.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        }
    }
}
