/*
 * Runs one deterministic step: commands go to their player's processor, every processor simulates,
 * then each live object simulates in id order. Removals are deferred until all objects have
 * simulated. Ids come from a counter, so creation order sets simulation order.
 */
using System;
using System.Collections.Generic;

public class Simulator
{
    public bool Started { get; set; }
    public Action<SortedDictionary<int, SimObject>> onLastCheck;

    // Sorted by id, so every client simulates the objects in the same order.
    public SortedDictionary<int, SimObject> objects = new SortedDictionary<int, SimObject>();
    SortedDictionary<int, CommandProcessor> processors = new SortedDictionary<int, CommandProcessor>();
    List<SimObject> removedObjects = new List<SimObject>();
    int nextId;

    public void CreateObject(SimObject obj)
    {
        obj.id = nextId++;
        obj.simulator = this;
        objects[obj.id] = obj;
    }

    public void RemoveObject(SimObject obj)
    {
        // Only flagged here; the object stays in objects until the step ends, so the snapshot loop
        // skips it while the dictionary is left unchanged.
        obj.removed = true;
        removedObjects.Add(obj);
    }

    public void AddCommandProcessor(int id, CommandProcessor processor)
    {
        processors[id] = processor;
    }

    public void Step(List<Command> commands, long delta)
    {
        foreach (Command command in commands)
        {
            // A command whose playerId has no registered processor throws KeyNotFoundException.
            processors[command.playerId].ProcessCommand(command);
        }
        foreach (CommandProcessor processor in processors.Values)
        {
            processor.Simulate(delta);
        }
        // Objects created during the step (bullets) start on the next one.
        foreach (SimObject obj in new List<SimObject>(objects.Values))
        {
            if (!obj.removed)
            {
                obj.Simulate(delta);
            }
        }
        foreach (SimObject obj in removedObjects)
        {
            objects.Remove(obj.id);
        }
        removedObjects.Clear();

        if (onLastCheck != null)
        {
            onLastCheck(objects);
        }
    }

    public long CalculatePositionsChecksum()
    {
        long checksum = 0;
        foreach (SimObject obj in objects.Values)
        {
            // Multiply-and-add over positions in id order gives the same value for the same layout
            // on every client; overflow wraps in the default unchecked context.
            checksum = checksum * 31 + obj.position.x;
            checksum = checksum * 31 + obj.position.y;
        }
        return checksum;
    }
}
