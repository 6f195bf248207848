/*
 * Parses command-line tokens into named options that carry parameters. ParseOptions, which can run
 * once per parser, walks the tokens in order. A token that starts with OptionBegin ("/" by
 * default) starts a new option with a lower-cased name, and any text after the first
 * OptionParamSeparator (":") becomes its first parameter. Any other token becomes another
 * parameter of the most recent option, after ParseParamToken strips one trailing ParamSeparator
 * (","). For example, "/Files:a.txt," followed by "b.txt" yields option "files" with parameters
 * "a.txt" and "b.txt". Options are read back by position or by name through the indexers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelbeVan.Common
{
    /// <summary>
    /// Class to help parse an TTY specified options.  It takes in a string[] and
    /// parses out an Options list that can be accessed as an indexible property.
    /// 
    /// The idea was to make it so options don't require arguments, you don't
    /// need to specify an argument for each option.
    /// </summary>
    public class OptionsParser
    {
        /// <summary>
        /// An option consists of name and list of zero or more args.
        /// </summary>
        protected class OptionStorage : Option
        {
            /// <summary>
            /// Gives the parser the write access to m_Params that Option keeps protected.
            /// </summary>
            public OptionStorage(string name)
                : base(name)
            { }

            public void AddParameter(string param)
            {
                this.m_Params.Add(param);
            }
        }

        private const char DefaultOptionBegin = '/';
        private const char DefaultOptionParamSeparator = ':';
        private const char DefaultParamSeparator = ',';

        protected List<OptionStorage> m_Options = new List<OptionStorage>();

        #region Properties

        /// <summary>
        /// Indexes follow the order in which options appeared in the input.
        /// </summary>
        public Option this[int index]
        {
            get
            {
                return this.m_Options[index];
            }
        }

        public Option this[string name]
        {
            get
            {
                // Lower-casing the query matches how names were stored, so this["FILES"] finds
                // "/Files". A missing name returns null, and a repeated option returns its first
                // occurrence.
                name = name.ToLower();

                for (int i = 0; i < this.m_Options.Count; ++i)
                {
                    if (this.m_Options[i].OptionName.Equals(name))
                        return this.m_Options[i];
                }

                return null;
            }
        }

        public int NumOptions
        {
            get { return this.m_Options.Count; }
        }

        protected string m_OptionBegin;
        public string OptionBegin
        {
            get { return this.m_OptionBegin; }
            set
            {
                // An empty start marker would make every token an option, because StartsWith("")
                // is always true.
                if (string.IsNullOrEmpty(value))
                    throw new ArgumentNullException("Can't set the option start to an empty string.");
                this.m_OptionBegin = value;
            }
        }

        public string OptionParamSeparator { get; set; }
        public string ParamSeparator { get; set; }

        #endregion

        public OptionsParser()
        {
            this.OptionBegin = DefaultOptionBegin.ToString();
            this.OptionParamSeparator = DefaultOptionParamSeparator.ToString();
            this.ParamSeparator = DefaultParamSeparator.ToString();
        }

        public void ParseOptions(string[] options)
        {
            // A second call would append to the same option list, so it throws instead.
            if (m_HasParsed)
                throw new InvalidOperationException("Can't use a parser twice!");

            this.m_HasParsed = true;

            for (int optionIdx = 0; optionIdx < options.Length; ++optionIdx)
            {
                this.ParseOptionToken(options[optionIdx]);
            }
        }

        protected bool m_HasParsed = false;

        protected void ParseOptionToken(string token)
        {
            if (token.StartsWith(this.OptionBegin))
            {
                // A bare marker such as "/" throws rather than creating an option with no name.
                if (token.Length > this.OptionBegin.Length)
                {
                    string option = token.Substring(this.OptionBegin.Length);

                    OptionStorage newOption = null;

                    // Splitting the option name and first parameter
                    if (!string.IsNullOrEmpty(this.OptionParamSeparator) &&
                        option.Contains(this.OptionParamSeparator))
                    {
                        // Only the first separator splits, so "/a:b:c" gives option "a" with
                        // parameter "b:c", and "/a:" adds an empty parameter.
                        int idx = option.IndexOf(this.OptionParamSeparator);
                        newOption = new OptionStorage(option.Substring(0, idx).ToLower());

                        string param = option.Substring(idx + 1, option.Length - idx - 1);

                        param = this.ParseParamToken(param);
                        newOption.AddParameter(param);
                    }
                    else
                        newOption = new OptionStorage(option.ToLower());

                    this.m_Options.Add(newOption);
                }
                else
                    throw new ArgumentException("Empty option given.");
            }
            else // if token is a param token
            {
                if (this.m_Options.Count > 0)
                {
                    OptionStorage lastOption = this.m_Options.Last();

                    token = this.ParseParamToken(token);

                    lastOption.AddParameter(token);
                }
                else // if (NumOptions == 0), no options are in this.m_Options
                    throw new NotImplementedException("Default Options are not implemented yet.");
            }
        }

        public string ParseParamToken(string paramToken)
        {
            // To handle the case of "/option:param;param3:param2 "
            if (!string.IsNullOrEmpty(this.ParamSeparator) && paramToken.EndsWith(this.ParamSeparator))
            {
                // Only one trailing separator is removed and inner separators stay, so "a,b,"
                // becomes "a,b".
                paramToken = paramToken.Substring(0, paramToken.Length - this.ParamSeparator.Length);
            }

            return paramToken;
        }
    }

    /// <summary>
    /// Read-only view of one option; HasParams and NumParams are derived from the parameter list.
    /// </summary>
    public class Option
    {
        protected List<string> m_Params;

        public string OptionName { get; protected set; }
        public bool HasParams { get { return this.NumParams > 0; } }
        public int NumParams { get { return this.m_Params.Count; } }

        public Option(string name)
        {
            this.OptionName = name;
            this.m_Params = new List<string>();
        }

        public string this[int index]
        {
            get
            {
                return this.m_Params[index];
            }
        }
    }

}
