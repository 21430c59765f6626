/*
 * Bundles a User with its subscriptions, privileges and sub-privileges as KeyValuePair lists,
 * organization units and a token string.
 */
using System.Collections.Generic;

namespace App4.AVLViewShared.Model
{
    public class UserModel
    {
        public User user { get; set; }
        public List<Subscription> subscriptions { get; set; }
        public List<KeyValuePair> assignedPrivileges { get; set; }
        public List<KeyValuePair> assignedSubPrivileges { get; set; }
        public List<Organization> org_unit { get; set; }
        public string pvtToken { get; set; }
    }
}
