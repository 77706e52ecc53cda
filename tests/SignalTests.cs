/*
 * Exercises the named-event Signal hub: removing listeners, changes made from inside a handler,
 * and one name sent with different argument types. Each test records calls in mHeard, and xUnit
 * makes a new instance per test, so the list starts empty. Signal is used through static calls, so
 * each test removes what it added.
 */
using System.Collections.Generic;
using Xunit;

public class SignalTests
{
    readonly List<string> mHeard = new List<string>();

    void First() { mHeard.Add("first"); }
    void Second() { mHeard.Add("second"); }

    [Fact]
    public void RemovalTakesANewDelegateToTheSameMethod()
    {
        // Each use of First makes a new delegate; removal still matches, because delegates to the
        // same method and target compare equal.
        Signal.AddListener("Test.Remove", First);
        Signal.RemoveListener("Test.Remove", First);
        // Removing Second, which was never added, passes quietly.
        Signal.RemoveListener("Test.Remove", Second);
        Signal.Send("Test.Remove");
        // A name with no listeners is sent without effect.
        Signal.Send("Test.Nobody");

        Assert.Empty(mHeard);
    }

    [Fact]
    public void ListenersChangedDuringASendWaitForTheNextSend()
    {
        Callback late = Second;
        // Set to null first so the lambda can refer to itself when removing.
        Callback removing = null;
        removing = () =>
        {
            mHeard.Add("removing");
            Signal.RemoveListener("Test.During", First);
            Signal.RemoveListener("Test.During", removing);
            Signal.AddListener("Test.During", late);
        };
        Signal.AddListener("Test.During", removing);
        Signal.AddListener("Test.During", First);

        Signal.Send("Test.During");
        // First still runs though removed mid-send, and late does not: a send calls the listeners
        // present when it began.
        Assert.Equal(new[] { "removing", "first" }, mHeard);

        mHeard.Clear();
        Signal.Send("Test.During");
        // The next send sees all the changes, so only late runs.
        Assert.Equal(new[] { "second" }, mHeard);
        Signal.RemoveListener("Test.During", late);
    }

    [Fact]
    public void ANameUsedWithTwoArgumentTypesReachesOnlyTheMatchingListeners()
    {
        Callback<int> one = i => mHeard.Add("int " + i);
        Callback<string, int> two = (s, i) => mHeard.Add(s + i);
        Signal.AddListener("Test.Types", one);
        Signal.AddListener("Test.Types", two);

        // Each send reaches only the listener whose delegate type matches its arguments.
        Signal.Send("Test.Types", 3);
        Signal.Send("Test.Types", "pair ", 4);

        Assert.Equal(new[] { "int 3", "pair 4" }, mHeard);
        Signal.RemoveListener("Test.Types", one);
        Signal.RemoveListener("Test.Types", two);
    }
}
