/*
 * Checks that reconnect data replaces and pads the command steps of a CommandManager. The local
 * collection holds commands at steps 0, 2 and 6, and the reconnect message carries steps 2 and 4.
 * Pack wraps each command there as a typed CommandPack, and the message is written to bytes and
 * parsed back, as a received one would be. After InitCommandsFromReconnectData with 5, every step
 * is read back.
 */
using Google.Protobuf;
using Lockstep;
using Viceprotocol.Commands;
using Xunit;

public class CommandManagerTests
{
    /// <summary>
    /// Positions are given in FixedMath units.
    /// </summary>
    static UseCardCommand GameCommand(int handId, long x, long y, int playerId)
    {
        return new UseCardCommand { handId = handId, position = new Vector2d(x, y), playerId = playerId };
    }

    [Fact]
    public void ReconnectDataRebuildsStepsAndPadsFromStepOne()
    {
        var manager = new CommandManager();
        manager.collection.AddCommand(0, GameCommand(9, 0, 0, 1));
        manager.collection.AddCommand(2, GameCommand(9, 0, 0, 1));
        // Step 6 lies past the reconnect data and must survive it.
        manager.collection.AddCommand(6, GameCommand(5, FixedMath.One, 0, 0));

        var reconnect = new ReconnectCommand();
        var step2 = new ReconnectStep { Step = 2 };
        var step4 = new ReconnectStep { Step = 4 };
        step2.Pack.Add(Pack(GameCommand(3, 2 * FixedMath.One, -FixedMath.One, 1)));
        step4.Pack.Add(Pack(GameCommand(0, 0, 7 * FixedMath.One, 0)));
        step4.Pack.Add(Pack(GameCommand(2, FixedMath.Half, 0, 1)));
        reconnect.Steps.Add(step2);
        reconnect.Steps.Add(step4);
        var wire = ReconnectCommand.Parser.ParseFrom(reconnect.ToByteArray());

        manager.InitCommandsFromReconnectData(wire, 5);

        // Step 0 has no input afterwards, and steps 1, 3 and 5, which the message leaves out, come
        // back as empty lists.
        Assert.False(manager.HasInput(0));
        Assert.Empty(manager.GetCommands(1));
        Assert.Empty(manager.GetCommands(3));
        Assert.Empty(manager.GetCommands(5));
        Assert.Single(manager.GetCommands(6));

        // Step 2's local command with hand 9 is replaced by the one from the message, rebuilt with
        // its hand, player, position and UseCard id.
        var rebuilt = (UseCardCommand)Assert.Single(manager.GetCommands(2));
        Assert.Equal(3, rebuilt.handId);
        Assert.Equal(1, rebuilt.playerId);
        Assert.Equal(new Vector2d(2 * FixedMath.One, -FixedMath.One), rebuilt.position);
        Assert.Equal(Viceprotocol.Commands.Command.UseCard, rebuilt.Id);

        var step4Commands = manager.GetCommands(4);
        Assert.Equal(2, step4Commands.Count);
        // Step 4's two commands keep the order of the pack list.
        Assert.Equal(new[] { 0, 2 }, new[] { ((UseCardCommand)step4Commands[0]).handId, ((UseCardCommand)step4Commands[1]).handId });
        // The largest step stays 6, from the local command.
        Assert.Equal(6u, manager.collection.BiggestStep);
    }

    /// <summary>
    /// A pack is the command's type id plus the protobuf bytes of the message that
    /// CreateFromCommand makes from it.
    /// </summary>
    static CommandPack Pack(UseCardCommand command)
    {
        return new CommandPack
        {
            Command = Viceprotocol.Commands.Command.UseCard,
            Msg = UseCardCommand.CreateFromCommand(command).ToByteString()
        };
    }
}
