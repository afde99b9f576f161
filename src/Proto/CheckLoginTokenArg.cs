using System;
using PelviRio;

namespace Garvibex.Proto.Common
{
    public class CheckLoginTokenArg : EventArgs
    {
        public bool checkok;
        public SocialType type;
        public string SocialUDID;
    }
}
