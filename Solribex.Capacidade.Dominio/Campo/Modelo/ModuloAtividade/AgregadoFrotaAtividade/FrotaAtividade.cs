/*
 * Declares an aggregate that holds only its identity, and a repository interface that adds no
 * members to the generic one.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoFrotaAtividade
{
    public sealed class FrotaAtividade(IdentidadeFrotaAtividade identidade) : Agregado<IdentidadeFrotaAtividade>(identidade);

    public interface RepositorioFrotaAtividade : Repositorio<FrotaAtividade, IdentidadeFrotaAtividade>;
}
