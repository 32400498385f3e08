/*
 * Declares a mission's recipe link as a contract-recipe aggregate keyed by a recipe-and-mission
 * pair, with a plain generic repository.
 */
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloMissao;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloMissao.AgregadoReceitaMissao
{
    public sealed class ReceitaMissao(IdentidadeReceitaMissao identidade) : AgregadoReceitaContrato<IdentidadeReceitaMissao>(identidade);

    public interface RepositorioReceitaMissao : Repositorio<ReceitaMissao, IdentidadeReceitaMissao>;
}
