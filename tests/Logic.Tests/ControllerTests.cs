using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Logic;
using Microsoft.Extensions.Hosting;
using StackOverflow;
using Xunit;

namespace Logic.Tests
{
    /// <summary>
    /// every test goes through Controller.analyseHtml() and the real download, from the stand-in site
    /// </summary>
    public class ControllerTests
    {
        const string Asked = "http://www.stackoverflow.com/questions/10/how-to-loop";
        const string Answered = "http://www.stackoverflow.com/questions/20/how-to-sort#22";
        const string Accepted = "http://www.stackoverflow.com/questions/30/how-to-parse#32";

        static readonly string dataFile = Path.GetTempFileName();

        static ControllerTests()
        {
            // Port 0 lets the server pick a free port, and after Start, site.Urls gives the
            // address actually bound, which becomes the proxy.
            var site = Site.Create(new[] { "--urls", "http://127.0.0.1:0", "--data", dataFile });
            site.Start();
            WebRequest.DefaultWebProxy = new WebProxy(site.Urls.First());
        }

        /// <summary>
        /// user 1 asked question 10, answered 20 and wrote the accepted answer of 30; others answered them too
        /// </summary>
        static void WriteSite(int reputation, int asked, int answered, int accepted)
        {
            // In this $$ raw string, single braces stay JSON and double braces interpolate.
            // Answers from other users (ids 11, 21 and 31) also appear on the question pages,
            // beside user 1's posts. A missing "accepted" reads as false.
            File.WriteAllText(dataFile, $$"""
                { "users": [ { "id": 1, "reputation": {{reputation}} } ], "questions": [
                  { "id": 10, "title": "How to loop", "owner": 1, "votes": {{asked}}, "answers": [ { "id": 11, "owner": 2, "votes": 9 } ] },
                  { "id": 20, "title": "How to sort", "owner": 2, "votes": 1, "answers": [ { "id": 21, "owner": 3, "votes": 8 }, { "id": 22, "owner": 1, "votes": {{answered}} } ] },
                  { "id": 30, "title": "How to parse", "owner": 3, "votes": 2, "answers": [ { "id": 31, "owner": 2, "votes": 6 }, { "id": 32, "owner": 1, "votes": {{accepted}}, "accepted": true } ] } ] }
                """);
        }

        static Controller Analyse()
        {
            Controller controller = new Controller { User = new User { Id = 1 } };
            controller.analyseHtml();
            return controller;
        }

        [Fact]
        public void ReputationAndItsVariation()
        {
            WriteSite(1234, 3, 5, 7);
            Controller controller = Analyse();
            // The first analysis starts from nothing, so the expected variation equals the whole
            // reputation.
            Assert.Equal((1234, 1234), (controller.User.Reputation, controller.User.Variation));

            WriteSite(1300, 3, 5, 7);
            controller.analyseHtml();
            // 1300 - 1234 = 66, so the variation is measured from the previous analysis of the
            // same controller.
            Assert.Equal((1300, 66), (controller.User.Reputation, controller.User.Variation));
        }

        [Fact]
        public void PostsAndTheirVotes()
        {
            WriteSite(1234, 3, 5, 7);
            var votes = new Dictionary<string, int> { { Asked, 3 }, { Answered, 5 }, { Accepted, 7 } };
            // The keys are post URLs: the question link for an asked post, or the link plus
            // #answerId for an answer, as in the constants above.
            Assert.Equal(votes, Analyse().User.posts.ToDictionary(p => p.Key, p => p.Value.Vote));
        }

        [Fact]
        public void FollowUpListsEveryPost()
        {
            WriteSite(1234, 3, 5, 7);
            var followUp = Analyse().getLastPostFollowUp().Select(s => (s.Question, s.Vote, s.Variation, s.Url));
            // Question holds the slug from the URL, not the title. The expected order is answered,
            // asked, then accepted, and on a first analysis each variation equals its vote.
            Assert.Equal(new[] { ("how-to-sort", 5, 5, Answered), ("how-to-loop", 3, 3, Asked), ("how-to-parse", 7, 7, Accepted) }, followUp);
        }

        [Fact]
        public void OnlyChangedPostsBiggestChangeFirst()
        {
            WriteSite(1234, 3, 5, 7);
            Controller controller = Analyse();
            WriteSite(1240, 7, 4, 7);
            controller.analyseHtml();

            // Asked went from 3 to 7 (+4) and answered from 5 to 4 (-1). Accepted stayed at 7 and
            // is left out, and the larger change comes first.
            Assert.Equal(new[] { (Asked, 4), (Answered, -1) }, controller.getOnlyPostWithVariation().Select(s => (s.Url, s.Variation)));
            Assert.Equal(2, controller.NumberVariation());
        }

        [Fact]
        public void UnchangedReputationReadsNoVote()
        {
            WriteSite(1234, 3, 5, 7);
            Controller controller = Analyse();
            WriteSite(1234, 4, 6, 8);
            controller.analyseHtml();

            // The votes changed to 4, 6 and 8, but the reputation did not. The expected result
            // still shows every vote as 0 with no variation.
            Assert.Equal(new[] { (5, 0), (3, 0), (7, 0) }, controller.getLastPostFollowUp().Select(s => (s.Vote, s.Variation)));
        }

        [Fact]
        public void UnknownUserThrows()
        {
            // User 99 is in no data this class writes, and the temp file starts empty. The site's
            // error status is expected to surface as a WebException.
            Assert.Throws<WebException>(() => new Controller { User = new User { Id = 99 } }.analyseHtml());
        }
    }
}
