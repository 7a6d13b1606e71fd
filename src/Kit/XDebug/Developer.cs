/*
 * Describes a developer by tag, name and email, with a few shared static instances to choose from.
 */
namespace Kit.XDebug
{
    public class Developer
    {
        public readonly string Tag;
        public readonly string Name;
        public readonly string Email;

        public Developer(string tag, string name, string email)
        {
            this.Tag = tag;
            this.Name = name;
            this.Email = email;
        }

        public static readonly Developer App = new Developer("Rubber", "Rubber", string.Empty);
        /// <summary>
        /// Static fields initialise in textual order, so Zenlevio is assigned before Default copies
        /// its reference.
        /// </summary>
        public static readonly Developer Zenlevio = new Developer("zenlevio", "zenlevio", string.Empty);
        public static readonly Developer GalreVel = new Developer("galrevel", "galrevel", string.Empty);
        /// <summary>
        /// This is the same instance as Zenlevio, not a separate entry.
        /// </summary>
        public static readonly Developer Default = Zenlevio;
    }
}
