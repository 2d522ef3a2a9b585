/*
 * Downloads a user's profile page and reads the reputation from it. If the reputation has changed,
 * it collects post links into User.posts and downloads each post page to refresh its vote count.
 * analyseHtml has to run before the getters, which wrap each stored Post in a Statistic. Parsing
 * is plain substring search between text markers, so a missing marker can make IndexOf return -1
 * and a later Substring or Convert call throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace Logic
{
    public class Controller
    {
        public User User { get; set; }

        public void analyseHtml()
        {
            string htmlOutput = string.Empty;

            // The catch only rethrows, so a download failure reaches the caller unchanged and no
            // parsing happens.
            try
            {
                htmlOutput = SimpleWebDownload.getHtml(string.Format("http://stackoverflow.com/users/{0}?sort=recent#sort-top", this.User.Id));
            }
            catch
            {
                throw;
            }

            buildDataKnowledgeFromHtml(htmlOutput);
        }

        private void buildDataKnowledgeFromHtml(string htmlOutput)
        {
            int indexValue;
            int endIndex;

            // Reputation is the text between the first '>' after the "summarycount" marker and the
            // next '<', with commas removed, so " 1,234 " becomes 1234.
            indexValue = htmlOutput.IndexOf("summarycount", 0);
            indexValue = htmlOutput.IndexOf(">", indexValue) + 1;
            endIndex = htmlOutput.IndexOf("<", indexValue);

            this.User.Reputation = Convert.ToInt32(htmlOutput.Substring(indexValue, endIndex - indexValue).Trim().Replace(",", ""));

            // Setting Reputation above stored the old value, so Variation is nonzero only when
            // reputation changed since the last analysis. On the first run the previous value is
            // 0, so any nonzero reputation counts as a change.
            if (this.User.Variation != 0)
            {
                getAllPostsLinkForAnswer(htmlOutput);
                getAllPostsLinkForQuestion(htmlOutput);
                getAllPostsLinkForAccepted(htmlOutput);

                string htmlPostOutput, answerId;

                // prendo ogni singolo post e vado ad ottenere i punti
                foreach (KeyValuePair<string, Post> singlePost in this.User.posts)
                {
                    try
                    {
                        htmlPostOutput = SimpleWebDownload.getHtml(singlePost.Key);
                        // A link without '#' is a question page and uses the first hidden input.
                        // Otherwise the text after '#' is the answer id, e.g. ".../foo#34" gives
                        // "34", and the hidden input with that value anchors the search.
                        if (singlePost.Key.IndexOf("#") == -1)
                            indexValue = htmlPostOutput.IndexOf("<input type=\"hidden\"", 0);
                        else
                        {
                            answerId = singlePost.Key.Substring(singlePost.Key.IndexOf("#") + 1, singlePost.Key.Length - singlePost.Key.IndexOf("#") - 1);
                            indexValue = htmlPostOutput.IndexOf("<input type=\"hidden\" value=\"" + answerId + "\" />", 0);
                        }

                        // break leaves the whole loop, so this post and every later one keep their
                        // old votes.
                        if (indexValue == -1)
                            break;

                        // The vote is the text after the first '>' that follows the next
                        // "vote-count-post" after the anchor; assigning Vote moves the old value
                        // into PreviousVote.
                        indexValue = htmlPostOutput.IndexOf("vote-count-post", indexValue + 1);
                        indexValue = htmlPostOutput.IndexOf(">", indexValue + 1) + 1;
                        endIndex = htmlPostOutput.IndexOf("<", indexValue);

                        singlePost.Value.Vote = Convert.ToInt32(htmlPostOutput.Substring(indexValue, endIndex - indexValue).Trim());
                    }
                    catch
                    {

                        throw;
                    }

                }
            }
            else
            {
                foreach (KeyValuePair<string, Post> singlePost in this.User.posts)
                {
                    // Assigning Vote to itself copies it into PreviousVote and refreshes Time, so
                    // every Statistic.Variation then reads zero.
                    singlePost.Value.Vote = singlePost.Value.Vote;
                }
            }
        }

        /// <summary>
        /// recupero risposte con il flag acceptted
        /// </summary>
        /// <param name="htmlOutput"></param>
        private void getAllPostsLinkForAccepted(string htmlOutput)
        {
            getLink(htmlOutput, "<span class=\"answered-accepted\"");
        }

        /// <summary>
        /// recupero le domande postate
        /// </summary>
        /// <param name="htmlOutput"></param>
        private void getAllPostsLinkForQuestion(string htmlOutput)
        {
            getLink(htmlOutput, "<b>asked</b>");
        }

        /// <summary>
        /// recupero tutti i collegamenti delle risposte dell'utente
        /// </summary>
        /// <param name="htmlOutput"></param>
        public void getAllPostsLinkForAnswer(string htmlOutput)
        {
            getLink(htmlOutput, "<span class=\"accept-answer-link\"");
        }

        /// <summary>
        /// Searches for firstTag again and again. After each hit, the value between the first pair
        /// of quotes after the next "&lt;a hre" is prefixed with the site host and added to the
        /// user's posts, so href="/questions/12/foo" adds ".../questions/12/foo". Each search
        /// resumes just past that opening quote, and the method returns once firstTag is no longer
        /// found.
        /// </summary>
        private void getLink(string htmlOutput, string firstTag)
        {
            int endIndex;
            int indexValue = 0;
            string singleLink;

            while (true)
            {
                if (indexValue == -1) break;

                try
                {
                    indexValue = htmlOutput.IndexOf(firstTag, indexValue);
                    if (indexValue == -1) return;

                    indexValue = htmlOutput.IndexOf("<a hre", indexValue);
                    indexValue = htmlOutput.IndexOf("\"", indexValue) + 1;
                    endIndex = htmlOutput.IndexOf("\"", indexValue + 1);

                    singleLink = @"http://www.stackoverflow.com" + htmlOutput.Substring(indexValue, endIndex - indexValue);

                    this.User.AddPostLink(singleLink);
                }
                catch
                {

                    throw;
                }

            }
        }

        public BindingList<Statistic> getLastPostFollowUp()
        {
            BindingList<Statistic> returnValue = new BindingList<Statistic>();

            foreach (var singlePost in this.User.posts)
            {
                returnValue.Add(new Statistic(singlePost.Value));
            }

            return returnValue;
        }

        /// <summary>
        /// Keeps only posts whose Vote differs from PreviousVote, largest increase first, so a loss
        /// of 3 sorts after a gain of 2.
        /// </summary>
        public BindingList<Statistic> getOnlyPostWithVariation()
        {
            var lastPostWithVariation = getLastPostFollowUp().Where(n => n.Variation != 0).OrderByDescending(n => n.Variation);

            return new BindingList<Statistic>(lastPostWithVariation.ToList());
        }

        public int NumberVariation()
        {
            return getOnlyPostWithVariation().Count;
        }
    }
}
