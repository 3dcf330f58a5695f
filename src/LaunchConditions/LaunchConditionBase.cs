/*
 * Base for launch conditions. It builds the launch-condition translation once in the constructor,
 * so subclasses can use Translation for their message texts inside CheckCondition.
 */
using taldario.PDFCreator.Setup.GUI.Translations;
using Translatable;

namespace taldario.PDFCreator.Setup.GUI.LaunchConditions
{
    public abstract class LaunchConditionBase : ILaunchCondition
    {
        protected LaunchConditionTranslation Translation { get; set; }

        protected LaunchConditionBase(ITranslationFactory translationFactory)
        {
            Translation = translationFactory.CreateTranslation<LaunchConditionTranslation>();
        }

        public abstract bool CheckCondition();
    }
}
