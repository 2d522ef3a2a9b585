/*
 * Holds a user's Id, current reputation and the posts found for them, keyed by URL. Reputation
 * remembers the value it replaced, so Variation gives the change since the previous assignment.
 */
using System.Collections.Generic;

namespace Logic
{
    public class User
    {
        private int previousReputation;
        private int reputation;

        public int Id { get; set; }

        public Dictionary<string, Post> posts { get; set; }

        public int Reputation
        {
            get
            {
                return this.reputation;
            }
            set
            {
                this.previousReputation = this.reputation;
                this.reputation = value;
            }
        }

        public int Variation
        {
            get
            {
                return this.reputation - this.previousReputation;
            }
        }

        public User()
        {
            Id = -1;
            posts = new Dictionary<string, Post>();
        }

        public void AddPostLink(string singleLink)
        {
            // Adding an existing URL does nothing, so the stored Post and its vote history are
            // kept.
            if (!posts.ContainsKey(singleLink))
            {
                posts.Add(singleLink, new Post() { Url = singleLink });
            }
        }
    }
}
