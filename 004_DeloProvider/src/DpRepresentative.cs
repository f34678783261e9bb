/*
 * Copies the surname, post and phone of a Contacts object into read-only strings at construction,
 * converting each with Convert.ToString.
 */
using EApi;
using System;
using EdExtensions;

namespace DeloProvider
{
    public sealed class DpRepresentative
    {
        internal DpRepresentative(Contacts orgContact)
        {
            Surname = Convert.ToString(orgContact.Surname);
            Post = Convert.ToString(orgContact.Post);
            Phone = Convert.ToString(orgContact.Phone);
        }

        public string Surname { get; }

        public string Post { get; }

        public string Phone { get; }
    }
}
