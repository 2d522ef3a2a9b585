/*
 * A read-only view over one Post for data binding. Each property reads the wrapped Post when it is
 * accessed, so later vote updates show through, and Variation is the current vote minus the
 * previous one.
 */
using System;

namespace Logic
{
    public class Statistic
    {
        private Post post;

        public Statistic(Post post)
        {
            this.post = post;
        }

        public string Question
        {
            get
            {
                // Question is the last path segment of the URL, cut before any '#', so
                // ".../questions/12/foo#34" gives "foo".
                if (post.Url.IndexOf("#") != -1)
                    return post.Url.Substring(post.Url.LastIndexOf("/") + 1, post.Url.IndexOf("#") - post.Url.LastIndexOf("/") - 1);
                else
                    return post.Url.Substring(post.Url.LastIndexOf("/") + 1, post.Url.Length - post.Url.LastIndexOf("/") - 1);
            }
        }

        public int Vote
        {
            get
            {
                return post.Vote;
            }
        }

        public int Variation
        {
            get
            {
                return post.Vote - post.PreviousVote;
            }
        }

        public string Url
        {
            get
            {
                return post.Url;
            }
        }
    }
}
