/*
 * Checks that a Collider with one target calls its function by its condition: over three
 * overlapping frames, entering counts 1, exiting 0 and staying 3; after the target's area moves to
 * x 100 and two more frames, exiting reaches 1 and the others stay put.
 */
using SFML.Graphics;
using SFML.System;

public class ColliderTests
{
    [Theory]
    [InlineData(TriggerCondition.OnTriggerEnter, 1, 1)]
    [InlineData(TriggerCondition.OnTriggerExit, 0, 1)]
    [InlineData(TriggerCondition.OnTriggerStay, 3, 3)]
    internal void TriggerFiresByItsCondition(TriggerCondition condition, int callsWhileOverlapping, int callsAfterParting)
    {
        var target = new Object("Target", true, new Vector2f(0, 0), new Vector2f(10, 10), [], new Action<int>(_ => { }));
        int calls = 0;
        var trigger = new Collider(new FloatRect(5, 5, 10, 10), [target], condition, new Action<int>(index => calls += index + 1));

        for (int i = 0; i < 3; i++)
            trigger.Update(0);
        Assert.Equal(callsWhileOverlapping, calls);

        target.Collider.ColliderArea.Left = 100;
        trigger.Update(0);
        trigger.Update(0);
        Assert.Equal(callsAfterParting, calls);
    }
}
