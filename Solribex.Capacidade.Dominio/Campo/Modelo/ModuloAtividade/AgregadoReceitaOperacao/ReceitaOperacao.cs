/*
 * Declares an aggregate that holds only its identity, and a repository interface that adds no
 * members to the generic one.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoReceitaOperacao
{
    public sealed class ReceitaOperacao(IdentidadeReceitaOperacao identidade) : Agregado<IdentidadeReceitaOperacao>(identidade);

    public interface RepositorioReceitaOperacao : Repositorio<ReceitaOperacao, IdentidadeReceitaOperacao>;
}
