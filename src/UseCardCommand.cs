/*
 * Carries a card play both as a simulation command (handId and a fixed-point position) and as its
 * wire message (HandId, PosX, PosY). Each converter copies one set of fields into a new instance.
 */
using Lockstep;

namespace Viceprotocol.Commands
{
    // The game side of the generated protocol message: one class serves as the simulation command
    // and as its wire form.
    public sealed partial class UseCardCommand : global::Command
    {
        public int handId;
        public Vector2d position;

        partial void OnConstruction()
        {
            Id = Command.UseCard;
        }

        /// <summary>
        /// Throws InvalidCastException unless the processor is a MatchProcessor.
        /// </summary>
        public override void Execute(CommandProcessor processor)
        {
            ((MatchProcessor)processor).UseCard(this);
        }

        public static UseCardCommand CreateFromCommand(UseCardCommand command)
        {
            return new UseCardCommand()
            {
                HandId = command.handId,
                PosX = command.position.x,
                PosY = command.position.y,
                PlayerId = command.playerId
            };
        }

        /// <summary>
        /// Fills only the game fields, so the result's wire fields keep their defaults.
        /// </summary>
        public static UseCardCommand CreateFromProtocol(UseCardCommand message)
        {
            return new UseCardCommand()
            {
                handId = message.HandId,
                position = new Vector2d(message.PosX, message.PosY),
                playerId = message.PlayerId
            };
        }
    }
}
