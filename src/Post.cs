using System;

namespace Logic
{
    public class Post
    {
        private int vote;

        public string Url { get; set; }

        /// <summary>
        /// Time of last updating vote
        /// </summary>
        public DateTime Time { get; private set; }

        /// <summary>
        /// vot precedent
        /// </summary>
        public int PreviousVote { get; private set; }

        /// <summary>
        /// setting, update datetime and previous Vote
        /// </summary>
        public int Vote
        {
            get
            {
                return this.vote;
            }
            set
            {
                // Every assignment, even of an unchanged value, shifts the old vote into
                // PreviousVote and stamps Time.
                PreviousVote = this.vote;
                this.vote = value;
                Time = DateTime.Now;
            }
        }

        public Post()
        {
            // A new post starts from 0, so its first Vote is also its variation.
            PreviousVote = 0;
        }
    }
}
