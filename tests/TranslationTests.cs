/*
 * Checks the translation lookup. Known keys give their English texts, unknown keys come back
 * unchanged, and each text's placeholders match the number of arguments the game passes. A
 * language file with a duplicate key logs an error and keeps the first text, and English is
 * restored afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class TranslationTests
{
    [Fact]
    public void ShippedEnglishTextsTranslateKeysAndTheirPlaceholdersTakeTheArgumentsTheCodePasses()
    {
        Assert.Equal("Loading...", TranslationHandler.Translate("loading"));
        // An unknown key comes back unchanged, and the empty key gives the empty string.
        Assert.Equal("no_such_key", TranslationHandler.Translate("no_such_key"));
        Assert.Equal("", TranslationHandler.Translate(""));
        // The text holds a real newline, not the two characters backslash and n.
        Assert.Contains("\n", TranslationHandler.Translate("reputation_rank_achieved"));
        Assert.DoesNotContain("\\n", TranslationHandler.Translate("reputation_rank_achieved"));

        (string key, int args)[] formatted =
        {
            ("sound_volume", 1), ("game_replay_tutorial", 1), ("objective_gold", 1), ("objective_fish", 1),
            ("action_hire_all", 2), ("build_header", 2), ("bottle_production_description", 2), ("fish_goal_progress", 2),
            ("gold_goal_progress", 2), ("income_tax_reduced", 2), ("install_module", 2), ("price_x_off", 2),
            ("reputation_rank", 2), ("reputation_rank_achieved", 2), ("upgrade_to_level", 2),
            ("brick_production_description", 3), ("juice_production_description", 3), ("lighthouse_progress", 3),
            ("resource_delivery_quest_text", 3), ("medicine_production_description", 4),
        };
        foreach ((string key, int args) in formatted)
        {
            string text = TranslationHandler.Translate(key);
            Assert.NotEqual(key, text);
            // Each text is formatted with its argument count of 1.5f values; a placeholder past
            // that count makes string.Format throw, and any brace left over fails the next assert.
            string shown = string.Format(text, Enumerable.Repeat<object>(1.5f, args).ToArray());
            Assert.DoesNotContain("{", shown);
        }
    }

    [Fact]
    public void ALanguageFileWithADuplicateKeyReportsItAndKeepsTheFirstText()
    {
        // The process id keeps this file name apart from other runs.
        string language = "test-duplicates-" + Environment.ProcessId;
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "language", language + ".xml");
        // The second line sits inside a group but repeats the same key.
        File.WriteAllText(file, "<lang><line key=\"twice\">first</line><group><line key=\"twice\">second</line></group></lang>");
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        try
        {
            Console.SetOut(log);
            TranslationHandler.getInstance().SetLanguage(language);
            Assert.Equal("first", TranslationHandler.Translate("twice"));
            Assert.Contains("Error: Failed to add key=\"twice\"", log.ToString());
            // This language has no "loading" line, so the key itself is returned.
            Assert.Equal("loading", TranslationHandler.Translate("loading"));
        }
        finally
        {
            // These steps run in finally, so the console and English texts are restored and the
            // file is deleted even if an assert failed.
            Console.SetOut(console);
            TranslationHandler.getInstance().SetLanguage("en");
            File.Delete(file);
        }
        Assert.Equal("Loading...", TranslationHandler.Translate("loading"));
    }
}
