/*
 * Creates activity types through two commands that share one path. CadastrarTipoAtividade gets a
 * new identity from the repository. CadastrarTipoAtividadeComIdentidade takes the caller's id and
 * rejects it if it is already in use. Both first run PreValidacao, which rejects a name that
 * already exists. Both then go through the private Handle, which inserts the aggregate in a unit
 * of work and returns TipoAtividadeCadastrada.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloAtividade.TiposAtividade.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloAtividade.AgregadoTipoAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloAtividade.TiposAtividade
{
    internal sealed class CasoUsoCadastrarTipoAtividade : 
        CommandHandler<CadastrarTipoAtividade>,
        CommandHandler<CadastrarTipoAtividadeComIdentidade>
    {
        private readonly RepositorioTipoAtividade repositorioTipoAtividade;
        private readonly UnitOfWorkFactory        unitOfWorkFactory;

        public CasoUsoCadastrarTipoAtividade(
            RepositorioTipoAtividade repositorioTipoAtividade,
            UnitOfWorkFactory unitOfWorkFactory
        )
        {
            this.repositorioTipoAtividade = repositorioTipoAtividade;
            this.unitOfWorkFactory   = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoAtividade request,
                                                            CancellationToken      cancellationToken)
        {
            // Converts the raw name once, so the check and the new aggregate share the same
            // NomeEntidade.
            var atributos = new Atributos(request.Nome);

            IEnumerable<EventMessage> erros = await PreValidacao(atributos, cancellationToken).NoSync();
            
            if(erros != null)
                return erros;
            
            // A new identity is requested only after the name check passes, so a duplicate name
            // returns before CriarNovaIdentidade is called.
            var identidade = await repositorioTipoAtividade.CriarNovaIdentidade(cancellationToken).NoSync();
            
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }
        
        /// <summary>
        /// The name is checked before the id. When both clash, only NomeTipoAtividadeJaExiste is
        /// returned.
        /// </summary>
        public async Task<IEnumerable<EventMessage>> Handle(CadastrarTipoAtividadeComIdentidade request,
                                                            CancellationToken                   cancellationToken)
        {
            var atributos = new Atributos(request.Nome);
            
            var erros = await PreValidacao(atributos, cancellationToken).NoSync();
            
            if(erros != null)
                return erros;
            
            var identidade = new IdentidadeTipoAtividade(request.Identidade);
            
            // The supplied id must be unused. An existing one returns
            // IdentidadeTipoAtividadeJaExiste carrying the raw id.
            bool identidadeEncontrada = await repositorioTipoAtividade.Existe(identidade, cancellationToken).NoSync();
            
            if(identidadeEncontrada)
                return Resultado.Evento(new IdentidadeTipoAtividadeJaExiste(request.Identidade));
            
            // Passing this request where a CadastrarTipoAtividade is expected compiles only
            // because the type converts to CadastrarTipoAtividade.
            return await Handle(identidade, atributos, request, cancellationToken).NoSync();
        }
        
        /// <summary>
        /// Returns a one-event result when the name is taken, otherwise null, and the callers
        /// continue on null.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> PreValidacao(Atributos                         atributos,
                                                                   CancellationToken                 cancellationToken)
        {
            bool nomeFoiEncontrado = await repositorioTipoAtividade.NomeExiste(atributos.Nome, cancellationToken).NoSync();
            
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeTipoAtividadeJaExiste(atributos.Nome.Valor));

            return default;
        }
        
        /// <summary>
        /// The shared insert step for both commands. The identity comes either from the repository
        /// or from the request, already checked.
        /// </summary>
        private async Task<IEnumerable<EventMessage>> Handle(IdentidadeTipoAtividade identidade,
                                                             Atributos               atributos,
                                                             CadastrarTipoAtividade request,
                                                             CancellationToken                   cancellationToken)
        {
            var tipoAtividade = new TipoAtividade(identidade, atributos.Nome);
          
            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await repositorioTipoAtividade.Adicionar(tipoAtividade, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            // The event reports the id and name read back from the new aggregate.
            return Resultado.Evento(new TipoAtividadeCadastrada(tipoAtividade.Identidade.Valor, tipoAtividade.Nome.Valor));
        }
        
        /// <summary>
        /// Holds the command's name wrapped as NomeEntidade.
        /// </summary>
        private readonly struct Atributos
        {
            public readonly NomeEntidade Nome;

            public Atributos(string nome)
            {
                Nome = new NomeEntidade(nome);
            }
        }
    }
}
