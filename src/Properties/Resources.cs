/*
 * Loads the form images from PNG files embedded in the assembly. Every property calls Carregar on
 * each access, so each read returns a new Bitmap owned by the caller; nothing is cached between
 * reads.
 */
using System.Drawing;
using System.IO;

namespace LanveVio.Properties
{
    /// <summary>
    /// Imagens usadas pelos formulários, embutidas a partir de Properties/Images.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Carregar(string nome)
        {
            // The resource name is built from the property name, so rosa_dos_ventos resolves to
            // LanveVio.Properties.Images.rosa_dos_ventos.png, and renaming a property without
            // renaming its image breaks the lookup.
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("LanveVio.Properties.Images." + nome + ".png"))
            using (Bitmap imagem = new Bitmap(stream))
            {
                // A Bitmap built from a stream needs that stream to stay open while the Bitmap is
                // used, so the image is copied into a stream-independent Bitmap before both are
                // disposed.
                return new Bitmap(imagem);
            }
        }

        internal static Bitmap rosa_dos_ventos => Carregar(nameof(rosa_dos_ventos));
        internal static Bitmap roda_superior => Carregar(nameof(roda_superior));
        internal static Bitmap transferidor => Carregar(nameof(transferidor));
        internal static Bitmap robo_superior => Carregar(nameof(robo_superior));
        internal static Bitmap iniciar => Carregar(nameof(iniciar));
        internal static Bitmap voltar => Carregar(nameof(voltar));
        internal static Bitmap seta_voltar => Carregar(nameof(seta_voltar));
        internal static Bitmap salvar => Carregar(nameof(salvar));
        internal static Bitmap pasta => Carregar(nameof(pasta));
        internal static Bitmap localizacao => Carregar(nameof(localizacao));
        internal static Bitmap atualizar => Carregar(nameof(atualizar));
        internal static Bitmap cana => Carregar(nameof(cana));
        internal static Bitmap diagnostico => Carregar(nameof(diagnostico));
        internal static Bitmap excluir => Carregar(nameof(excluir));
        internal static Bitmap fechar => Carregar(nameof(fechar));
        internal static Bitmap loading => Carregar(nameof(loading));
    }
}
