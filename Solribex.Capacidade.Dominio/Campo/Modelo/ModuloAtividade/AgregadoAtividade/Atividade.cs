/*
 * Atividade adds a fixed TipoAtividade and a changeable Aplicativo to AgregadoNomeado.
 */
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoAtividade
{
    public sealed class Atividade(IdentidadeAtividade identidade, IdentidadeTipoAtividade tipoAtividade, NomeEntidade nome, IdentidadeAplicativo aplicativo)
        : AgregadoNomeado<IdentidadeAtividade>(identidade, nome)
    {
        public IdentidadeTipoAtividade TipoAtividade { get; } = tipoAtividade;

        public IdentidadeAplicativo Aplicativo { get; private set; } = aplicativo;

        /// <summary>
        /// Goes through Alteracao.Aplicar, so passing the current Aplicativo returns
        /// NenhumaAlteracaoFoiRealizada and changes nothing. The private setter makes this the only
        /// way to change the value after construction.
        /// </summary>
        public DomainEventCollection AlterarAplicativo(IdentidadeAplicativo novoAplicativo) =>
            Alteracao.Aplicar(Aplicativo, novoAplicativo, valor => Aplicativo = valor);
    }

    public interface RepositorioAtividade : RepositorioNomeado<Atividade, IdentidadeAtividade>;
}
