/*
 * Builds the release notes as a FlowDocument in code and shows it in FlowDoc. English text is used
 * when Settings.Default.Language equals "en", and the Cyrillic text is used for any other value.
 * The constructor builds the document once and rebuilds it whenever the Language setting changes.
 * Each version is one paragraph: a bold 16-point heading with the version number, followed by one
 * 14-point normal line per item. Versions are added newest first, and each rebuild replaces the
 * whole document instead of editing the one already shown.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Garsatra.Properties;

namespace Garsatra.About
{
    /// <summary>
    /// Interaction logic for Changelog.xaml
    /// </summary>
    public partial class Changelog : UserControl
    {
        public Changelog()
        {
            this.InitializeComponent();
            // The text is built before the subscription is made, so the notes appear even if
            // Language never changes.
            this.SetText();
            // The handler receives every settings change but acts only on Language, so edits to
            // other settings leave the notes as they are; the lambda captures this, so the
            // settings object holds a reference to the control.
            Settings.Default.PropertyChanged += ((sender, e) =>
            {
                // Only a notification whose property name is exactly "Language" triggers a
                // rebuild.
                if (e.PropertyName == "Language")
                {
                    this.SetText();
                }
            });
        }

        /// <summary>
        /// Rebuilds every version paragraph from scratch on each call; nothing is kept between
        /// calls, so switching language repeatedly cannot duplicate entries.
        /// </summary>
        private void SetText()
        {
            // Each call fills a new document completely and assigns it to FlowDoc only at the end.
            FlowDocument doc = new FlowDocument();
            // The heading run takes the paragraph's 16-point bold settings, and each item run
            // overrides them with 14-point normal weight; items stay smaller than headings only
            // while the run values remain below the paragraph's.
            Paragraph p = new Paragraph(new Run("4.0.14")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            // Only a value equal to "en" selects English; any other value, such as "EN" or
            // "en-US", takes the Cyrillic branch.
            if (Settings.Default.Language == "en")
            {
                // A LineBreak comes before each item, so the heading keeps its own line and every
                // item starts on a new line.
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            // Blocks appear in the order they are added, so this newest version shows at the top.
            doc.Blocks.Add(p);

            // Reassigning p does not affect the paragraph already in doc.Blocks; the new paragraph
            // gets its own heading and items.
            p = new Paragraph(new Run("4.0.13")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Added notification for autosave options") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Добавлены нотификации для автосохранения") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            // Versions with a single item still follow the heading, break, run pattern, so every
            // entry renders the same way.
            p = new Paragraph(new Run("4.0.12")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            p = new Paragraph(new Run("4.0.11")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            // Each language branch keeps its own item list, so an item added to one branch does
            // not appear in the other; here both branches have five lines.
            p = new Paragraph(new Run("4.0.10")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- New services: FTPS and Amazon S3 Compatible storages") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Fixed bugs with sound distortion in videos") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Unix timestamp for filename template") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Dark theme for main menu") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Поддержка FTPS и Amazon S3 Compatible storages") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки со звуком при записи видео") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Unix timestamp - новый параметр для шаблона имени файла") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Добавлена тёмная тема для главного меню") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            // Within a paragraph, items display in the order their runs are added.
            p = new Paragraph(new Run("4.0.9")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- UI updates") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Обновления интерфейса") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            p = new Paragraph(new Run("4.0.8")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Fixed video record") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлена запись видео") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            p = new Paragraph(new Run("4.0.7")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            p = new Paragraph(new Run("4.0.6")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            // Same pattern as above: the heading run, then a break and a run for each of the two
            // items in the chosen language.
            p = new Paragraph(new Run("4.0.5")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            if (Settings.Default.Language == "en")
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Added your email in garsatra account settings") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            else
            {
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Добавлена ваша почта в настройки аккаунта Garsatra") { FontSize = 14, FontWeight = FontWeights.Normal });
                p.Inlines.Add(new LineBreak());
                p.Inlines.Add(new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal });
            }
            doc.Blocks.Add(p);

            // Written as a conditional expression instead of if/else. The test is "not equal to
            // en" with the Cyrillic run listed first, which produces the same choice as the blocks
            // above.
            p = new Paragraph(new Run("4.0.4")) { FontSize = 16.0, FontWeight = FontWeights.Bold };
            p.Inlines.Add(new LineBreak());
            p.Inlines.Add(Settings.Default.Language != "en" ? new Run("- Исправлены ошибки и улучшена производительность") { FontSize = 14, FontWeight = FontWeights.Normal } : new Run("- Bug fixes and improvements") { FontSize = 14, FontWeight = FontWeights.Normal });
            // Added last, so this oldest listed version sits at the bottom.
            doc.Blocks.Add(p);

            // Assigning Document replaces the displayed content in one step, and the previous
            // document is no longer shown.
            this.FlowDoc.Document = doc;
        }
    }
}
