using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.BRANELOR.GalneNix.CoralReef.Connections.Factories
{
    /// <summary>
    /// A connection factory that aggregates the given connection factories.
    /// </summary>
    public class CompositeConnectionFactory : IConnectionFactory
    {
        /// <summary>
        /// Keys compare ignoring case, so "TCP" and "tcp" both find the same factory.
        /// </summary>
        private readonly IDictionary< string, IConnectionFactory > _schemesToFactories;

        /// <summary>
        /// Takes the given connection factories, and creates a new connection factory which
        /// aggregates them and forwards calls accordingly.
        /// </summary>
        /// <param name="factories">The connection factories to aggregate.</param>
        public CompositeConnectionFactory( IEnumerable< IConnectionFactory > factories )
        {
            /* By using the scheme as the key, creating the dictionary has a bonus effect - it
             * implicitly throws an exception if two or more of the supplied connection factories
             * declare support for the same URI scheme. */
            var dictionary = new Dictionary<string, IConnectionFactory>(StringComparer.InvariantCultureIgnoreCase);

            // Add throws on a repeated scheme, so construction fails if two factories claim the
            // same one, even in different letter case.
            foreach (var factory in factories)
                foreach (var scheme in factory.SupportedSchemes)
                    dictionary.Add(scheme, factory);

            _schemesToFactories = dictionary;
        }

        public IEnumerable< string > SupportedSchemes
        {
            // Exposes the live key collection in insertion order rather than a copy.
            get { return _schemesToFactories.Keys; }
        }

        public IConnection Create(Uri receiverLocation)
        {
            // Logs before lookup, so an unknown scheme still leaves a trace; a null location
            // throws here, before any ArgumentException.
            Log.Instance<CompositeConnectionFactory>(this).DebugFormat("Attempting to create connection for: {0}, with scheme: {1}", receiverLocation, receiverLocation.Scheme);
            IConnectionFactory factory;
            if (_schemesToFactories.TryGetValue(receiverLocation.Scheme, out factory))
            {
                // Guarded so the joined scheme list is only built when debug logging is on.
                if (Log.Instance<CompositeConnectionFactory>(this).IsDebugEnabled)
                {
                    Log.Instance<CompositeConnectionFactory>(this).DebugFormat("Got factory {0}, which supports the following schemes: {1}", factory, string.Join(", ", factory.SupportedSchemes.ToArray()));
                }
                return factory.Create(receiverLocation);
            }
            // Unknown schemes fail rather than falling back to another factory; ToIdentifier and
            // FriendlyName follow the same rule.
            throw new ArgumentException("Unknown scheme", "receiverLocation");
        }

        public Uri ToIdentifier(Uri receiverLocation)
        {
            IConnectionFactory factory;
            if (_schemesToFactories.TryGetValue(receiverLocation.Scheme, out factory))
                return factory.ToIdentifier(receiverLocation);
            throw new ArgumentException("Unknown scheme", "receiverLocation");
        }


        public string FriendlyName(Uri receiverLocation)
        {
            IConnectionFactory factory;
            if (_schemesToFactories.TryGetValue(receiverLocation.Scheme, out factory))
                return factory.FriendlyName(receiverLocation);
            throw new ArgumentException("Unknown scheme", "receiverLocation");
        }
    }

}
