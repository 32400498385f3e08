using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposImplemento.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoImplemento;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

using _ThreadingExtensions = Solribex.Domain.Model.ExtensionsToAwaitContext;
using _EnumerableExtensions = Solribex.Dominio.Modelo.EnumerableExtensions;


namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposImplemento
{
    internal sealed class CasoUsoAlterarNomeTipoImplemento : CommandHandler<AlterarNomeTipoImplemento>
    {
        private readonly RepositorioTipoImplemento repositorioTipoImplemento;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeTipoImplemento(RepositorioTipoImplemento repositorioTipoImplemento, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTipoImplemento = repositorioTipoImplemento;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTipoImplemento request, CancellationToken cancellationToken)
        {
            TipoImplemento tipoImplemento = await _ThreadingExtensions.NoSync(repositorioTipoImplemento.Restaurar(new
                                                                                      IdentidadeTipoImplemento(request.Identidade),
                                                                                      cancellationToken));

            if (tipoImplemento == null)
                return Resultado.Evento(new TipoImplementoNaoEncontrado(request.Identidade));

            var nomeEntidade = new NomeEntidade(request.NovoNome);

            var eventos = tipoImplemento.AlterarNome(nomeEntidade);

            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            if (await _ThreadingExtensions.NoSync(repositorioTipoImplemento.NomeExiste(nomeEntidade, cancellationToken)))
                return Resultado.Evento(new NomeTipoImplementoJaExiste(nomeEntidade.Valor));

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await _ThreadingExtensions.NoSync(unitOfWork.Begin());

                await _ThreadingExtensions.NoSync(repositorioTipoImplemento.Salvar(tipoImplemento, unitOfWork.Context));

                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeTipoImplementoAlterado(request.Identidade, request.NovoNome));
        }

    }
}
