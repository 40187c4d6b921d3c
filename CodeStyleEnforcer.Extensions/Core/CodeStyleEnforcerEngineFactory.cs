/*
 * Lazily creates one CodeStyleEnforcerEngine, held in a static field and shared by every caller.
 * The rules service is fetched from the given provider until a call succeeds. A missing service
 * throws and leaves the field null, so the next call tries again.
 */
using System;
using Jalmera.Galritix.CodeStyleEnforcer.Common.Services;

namespace Jalmera.Galritix.CodeStyleEnforcer.Extensions.Core
{
    class CodeStyleEnforcerEngineFactory
    {
        private static CodeStyleEnforcerEngine m_CodeStyleEnforcerEngine;

        public static CodeStyleEnforcerEngine GetEngine(IServiceProvider serviceProvider)
        {
            if (m_CodeStyleEnforcerEngine == null)
            {
                var codeStyleEnforcerRulesService = serviceProvider.GetService(typeof(SCodeStyleEnforcerRulesService)) as ICodeStyleEnforcerRulesService;
                if (codeStyleEnforcerRulesService == null)
                {
                    throw new InvalidOperationException("ICodeStyleEnforcerRulesService cannot be null.");
                }

                m_CodeStyleEnforcerEngine = new CodeStyleEnforcerEngine(codeStyleEnforcerRulesService);
            }

            return m_CodeStyleEnforcerEngine;
        }
    }
}
