/*
 * A named place that keeps the identity of its block, set once in the constructor and never
 * changed, plus its repository interface.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao
{
    public sealed class Talhao(IdentidadeTalhao identity, IdentidadeBloco bloco, NomeEntidade nome) : AgregadoLocal<IdentidadeTalhao>(identity, nome)
    {
        public IdentidadeBloco Bloco { get; } = bloco;
    }

    public interface RepositorioTalhao : RepositorioNomeado<Talhao, IdentidadeTalhao>;
}
