// The library's caller: follows one user, and analyses again at each line read (Enter).
using System;
using System.ComponentModel;
using Logic;

// Reads a user id from the first argument, analyses that user's posts, and prints the reputation,
// every followed post and the posts that changed. It repeats after each line read until input
// ends.
int userId;
if (args.Length == 0 || !int.TryParse(args[0], out userId))
{
    Console.WriteLine("usage: dotnet run --project example -- USERID");
    return;
}

Controller controller = new Controller { User = new User { Id = userId } };
do
{
    // An error in one analysis is printed, and the loop still waits for the next line, so one
    // failed download does not end the program.
    try
    {
        controller.analyseHtml();
        Console.WriteLine("Reputation {0} (variation {1})", controller.User.Reputation, controller.User.Variation);
        Print(controller.getLastPostFollowUp());
        Console.WriteLine("Posts with variation: {0}", controller.NumberVariation());
        Print(controller.getOnlyPostWithVariation());
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
} while (Console.ReadLine() != null);

static void Print(BindingList<Statistic> statistics)
{
    foreach (Statistic statistic in statistics)
        Console.WriteLine("  {0}  vote {1}  variation {2}  {3}", statistic.Question, statistic.Vote, statistic.Variation, statistic.Url);
}
