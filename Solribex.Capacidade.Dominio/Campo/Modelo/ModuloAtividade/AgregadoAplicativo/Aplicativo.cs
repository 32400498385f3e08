/*
 * Aplicativo is an AgregadoNomeado with no members of its own, and its repository is the plain
 * RepositorioNomeado for its identity.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAplicativo
{
    public sealed class Aplicativo(IdentidadeAplicativo identidade, NomeEntidade nome) : AgregadoNomeado<IdentidadeAplicativo>(identidade, nome);

    public interface RepositorioAplicativo : RepositorioNomeado<Aplicativo, IdentidadeAplicativo>;
}
